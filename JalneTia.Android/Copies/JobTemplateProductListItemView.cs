/*
 * Shows one product line of a job template as a list row. The product code is the title, the
 * creation date the subtitle, the description the detail, and the quantity sits in the count slot.
 * The list drives it through OnBind and OnUnbind, which set the JobTemplateProduct property. Its
 * setter clears and rebuilds all bindings each time the entity changes.
 */
using System;
using Android.Content;
using Android.Util;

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
                // Skips rebinding and change notification when the same entity is set again.
                if (_jobTemplateProduct == value) return;
                _jobTemplateProduct = value;

                Bindings.Clear();
                if (value != null)
                {
	                // The title is bound to the linked product's code only if a product is
	                // attached when the entity is set. Otherwise no title binding is added, and
	                // the setter does not reset the title text.
	                if (value.Product != null)
					{
						Bindings.Add("TitleText", value.Product, "ProductCode", BindingMode.OneWay);
					}

	                Bindings.Add(
                        "SubTitleText", value, "CreatedOn",
                        BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateNameMonth));

                    Bindings.Add("DetailText", value, "Description", BindingMode.OneWay);

                    Bindings.Add(
                        "CountText", value, "Quantity", 
                        BindingMode.OneWay, new QuantityToStringTypeConverter());

					// Narrows the left accessory to 25 dp in device pixels, only if the base view
					// created one.
					if (LeftAccessoryView != null) LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }
                RaisePropertyChanged(() => JobTemplateProduct);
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

        protected JobTemplateProductListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTemplateProductListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobTemplateProduct = (JobTemplateProductEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null clears this row's bindings before the base class unbinds.
            JobTemplateProduct = null;
            base.OnUnbind();
        }
    }
}
