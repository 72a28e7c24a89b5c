/*
 * Shows an estimate template line in a tick list. The four text fields come from the wrapped item,
 * as in the plain line row, while the done flag and the tick come from the ItemSelection wrapper
 * itself. The EstimateTemplateLineSelection setter clears and rebuilds the binding set, and OnBind
 * and OnUnbind both drive it.
 */
using Android.Content;
using Android.Util;
using Android.Views;

using Android.App;
using Android.OS;
using Android.Widget;
namespace JalneTia
{
	public class EstimateTemplateLineSelectionListItemView : ListTickMessageView
	{

		ItemSelection<EstimateTemplateLineEntity> _estimateTemplateLineSelection;

		public ItemSelection<EstimateTemplateLineEntity> EstimateTemplateLineSelection
		{
			get { return _estimateTemplateLineSelection; }
			set
			{
				if (_estimateTemplateLineSelection == value)
					return;

				_estimateTemplateLineSelection = value;

				this.LegacyBindings.Clear();
				if (value != null)
				{
					// The text fields bind to value.Item rather than to the wrapper, so a non-null
					// selection must wrap a non-null line.
					this.LegacyBindings.Add("TitleText", value.Item, "ItemCode", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("SubTitleText", value.Item, "Description", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("DetailText", value.Item, "QuantityAndPriceCaption", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("CountText", value.Item, "Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
					// IsDone and IsChecked bind to the wrapper's own properties and, unlike the
					// text fields, pass no binding mode.
					this.LegacyBindings.Add("IsDone", value, "IsDone");
					this.LegacyBindings.Add("IsChecked", value, "IsSelected");
				}

				RaisePropertyChanged(nameof(EstimateTemplateLineSelection));
			}
		}

		public EstimateTemplateLineSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public EstimateTemplateLineSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateTemplateLineSelectionListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateTemplateLineSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			// Rows shown as disabled use the aluminium colour from ColorHelper.
			this.DisabledBackgroundColor = ColorHelper.Aluminium;
		}

		protected override void OnBind(object item)
		{
			this.EstimateTemplateLineSelection = (ItemSelection<EstimateTemplateLineEntity>)item;
		}

		protected override void OnUnbind()
		{
			this.EstimateTemplateLineSelection = null;
			base.OnUnbind();
		}
	}
}
