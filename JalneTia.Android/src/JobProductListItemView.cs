/*
 * Shows one job product as a list row. Setting JobProduct replaces every binding, so the title,
 * subtitle, detail, count and left icon follow that entity one-way. The base list view calls
 * OnBind and OnUnbind as rows are recycled, and these set and clear the property.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobProductListItemView : ListMessageView
    {
        private JobProductEntity _jobProduct;

        public JobProductEntity JobProduct
        {
            get
            {
                return _jobProduct;
            }
            set
            {
                // Assigning the entity the row already holds returns early. The bindings stay as
                // they are and no change is raised.
                if (_jobProduct == value)
                {
                    return;
                }

                _jobProduct = value;

                // Clearing first stops a recycled row from still tracking the previous product.
                // When the value is null the row is left with no bindings at all, and its last
                // shown text is not reset.
                this.LegacyBindings.Clear();

                if (value != null)
                {
                    this.LegacyBindings.Add("TitleText", value, "Product.ProductCode", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("SubTitleText", value, "CostIncurredDate", mode: LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.DateWithWeekday));
                    this.LegacyBindings.Add("DetailText", value, "Description", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("CountText", value, "Quantity", mode: LegacyBindingMode.OneWay, converter: new QuantityToStringTypeConverter());
                    this.LegacyBindings.Add("LeftAccessoryImage", value, "InvoicedStatus", mode: LegacyBindingMode.OneWay, converter: new InvoicedStatusToImageConverter(this.Context));
                    // The left accessory is given a fixed width of 25 dips, converted to pixels
                    // for the device density.
                    this.LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }

                RaisePropertyChanged("JobProduct");
            }
        }

        public JobProductListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobProductListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobProductListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobProductListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobProduct = (JobProductEntity)item;
        }

        /// <summary>
        /// Setting JobProduct to null drops this row's bindings before the base class unbinds.
        /// </summary>
        protected override void OnUnbind()
        {
            JobProduct = null;
            base.OnUnbind();
            return;
        }
    }
}
