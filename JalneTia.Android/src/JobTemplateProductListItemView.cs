/*
 * Shows a job template product as a list row with its product code, date and time, description and
 * quantity, plus a right arrow. Binding and unbinding go through the JobTemplateProduct property,
 * which clears the old bindings and binds the new entity.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mellatra.Core;

namespace JalneTia
{
	public class JobTemplateProductListItemView : ListMessageView
	{
		private JobTemplateProductEntity _jobTemplateProduct;
		public JobTemplateProductEntity JobTemplateProduct
		{
			get { return _jobTemplateProduct; }
			set
			{
				// Assigning the same product again skips the rebuild.
				if (_jobTemplateProduct == value)
					return;
				_jobTemplateProduct = value;
				// Clearing first means a recycled row no longer follows the product it showed
				// before.
				this.LegacyBindings.Clear();
				if (value != null)
				{
					// The title binding is added only when a Product is set, so the code path is
					// never bound to a null source.
					if (value.Product != null)
						this.LegacyBindings.Add("TitleText", value.Product, "ProductCode");
					// The subtitle shows the creation date and time, while the count slot shows
					// the quantity as formatted text.
					this.LegacyBindings.Add("SubTitleText", value, "CreatedOn", new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateTime));
					this.LegacyBindings.Add("DetailText", value, "Description");
					this.LegacyBindings.Add("CountText", value, "Quantity", new QuantityToStringTypeConverter());
					// When a left accessory exists, its width is set to 25 dips, converted to
					// pixels for the current screen density.
					if (LeftAccessoryView != null)
						LeftAccessoryView.LayoutParameters.Width = base.Context.DipsToPixels(25);
				}

				RaisePropertyChanged("JobTemplateProduct");
			}
		}

		public JobTemplateProductListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public JobTemplateProductListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected JobTemplateProductListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public JobTemplateProductListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind(object item)
		{
			// The cast throws if the list hands over anything other than a
			// JobTemplateProductEntity.
			JobTemplateProduct = (JobTemplateProductEntity)item;
		}

		protected override void OnUnbind()
		{
			// Setting the product to null clears the bindings before the base class finishes
			// unbinding.
			JobTemplateProduct = null;

			base.OnUnbind();
		}
	}
}
