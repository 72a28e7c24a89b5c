/*
 * Shows an estimate template in a tick list. The template name, description and currency-formatted
 * total come one-way from the wrapped item, and the tick is bound to the wrapper's IsSelected.
 * Unlike the line selection row, it binds no done flag and sets no disabled colour. The
 * EstimateTemplateSelection setter owns the binding set, driven by OnBind and OnUnbind.
 */
using Android.Content;
using Android.Util;
using Android.Views;

using Android.App;
using Android.OS;
using Android.Widget;
namespace JalneTia
{
	public class EstimateTemplateSelectionListItemView : ListTickMessageView
	{

		ItemSelection<EstimateTemplateEntity> _estimateTemplateSelection;

		public ItemSelection<EstimateTemplateEntity> EstimateTemplateSelection
		{
			get { return _estimateTemplateSelection; }
			set
			{
				// An identical assignment exits early, so bindings are not duplicated and no
				// notification is raised.
				if (_estimateTemplateSelection == value)
					return;

				_estimateTemplateSelection = value;

				this.LegacyBindings.Clear();
				if (value != null)
				{
					// value.Item is dereferenced for the three text bindings, so a non-null
					// selection must wrap a non-null template.
					this.LegacyBindings.Add("TitleText", value.Item, "TemplateName", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("DetailText", value.Item, "Description", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("CountText", value.Item, "Total", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
					this.LegacyBindings.Add("IsChecked", value, "IsSelected");
				}

				RaisePropertyChanged(nameof(EstimateTemplateSelection));
			}
		}

		public EstimateTemplateSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public EstimateTemplateSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateTemplateSelectionListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateTemplateSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{

		}

		protected override void OnBind(object item)
		{
			this.EstimateTemplateSelection = (ItemSelection<EstimateTemplateEntity>)item;
		}

		protected override void OnUnbind()
		{
			// Nulling the selection first clears the bindings before the base unbind runs.
			this.EstimateTemplateSelection = null;
			base.OnUnbind();
		}
	}
}
