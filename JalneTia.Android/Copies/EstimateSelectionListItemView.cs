/*
 * A list row for one selectable estimate. OnBind passes the row an ItemSelection<EstimateEntity>,
 * which replaces the row's bindings. The title, subtitle, detail and count then follow the
 * estimate, and the check mark follows the selection's IsSelected. OnUnbind sets the selection to
 * null, which clears the bindings without adding new ones.
 */
using JalneTia;
using Android.Util;
using Android.Content;

namespace JalneTia
{
	public class EstimateSelectionListItemView : ListTickMessageView
	{
		/// <summary>
		/// If the EstimateSelection is not the same once setter is called, it means that the item has recycled thus remove the bindings
		/// </summary>
		ItemSelection<EstimateEntity> _jobSelection;
		public ItemSelection<EstimateEntity> EstimateSelection
		{
			get { return _jobSelection; }
			set
			{
				// Assigning the instance the row already holds returns early and keeps its
				// existing bindings.
				if (_jobSelection == value)
					return;
				
				_jobSelection = value;
				// Cleared before new bindings are added, so a recycled row stops following its
				// previous estimate.
				Bindings.Clear();

				if (value != null)
				{
					this.Bindings.Add(nameof(TitleText), value.Item, nameof(EstimateEntity.EstimateNumberAndStatusCaption), BindingMode.OneWay);
					this.Bindings.Add(nameof(SubTitleText), value.Item, nameof(EstimateEntity.Customer) + "." + nameof(CustomerEntity.CustomerName), BindingMode.OneWay);
					this.Bindings.Add(nameof(DetailText), value.Item, nameof(EstimateEntity.Description), BindingMode.OneWay);
					this.Bindings.Add(nameof(CountText), value.Item, nameof(EstimateEntity.Total), BindingMode.OneWay, new CurrencyToStringTypeConverter());
					this.Bindings.Add(nameof(IsChecked), value, nameof(ItemSelection.IsSelected));
				}

				// Raised under the name "Estimate" after every real change, including a change to
				// null.
				this.RaisePropertyChanged("Estimate");
			}
		}

		public EstimateSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public EstimateSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateSelectionListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void OnBind(object item)
		{
			// A null item passes the cast and clears the row; any other type throws
			// InvalidCastException.
			this.EstimateSelection = (ItemSelection<EstimateEntity>)item;
		}

		protected override void OnUnbind()
		{
			this.EstimateSelection = null;
			base.OnUnbind();
		}
	}
}
