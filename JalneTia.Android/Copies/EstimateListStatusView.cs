/*
 * Shows an estimate as a status row. Bind maps the estimate number, the customer-and-location
 * caption, the last email status, the description, the total and the status onto the row's texts
 * and status badge. Each binding is one way, and converters turn the email status into text, the
 * total into a currency string and the status into badge properties.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class EstimateListStatusView : ListStatusView<EstimateEntity>
    {
        protected override void Bind(EstimateEntity item)
        {
            Bindings.Add("TitleText", item, "EstimateNumber", BindingMode.OneWay);
            Bindings.Add("SubTitleText", item, "CustomerAndCustomerLocationCaption", BindingMode.OneWay);
            Bindings.Add("DetailText", item, "LastEmailStatus", BindingMode.OneWay, new EmailStatusToStringConverter());
            Bindings.Add("ExtraDetailText", item, "Description", BindingMode.OneWay);
            Bindings.Add("CountText", item, "Total", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            Bindings.Add("StatusBadge", item, "Status", BindingMode.OneWay, new EstimateStatusToBadgePropertiesConverter());
        }

        public EstimateListStatusView(Context context) : base(context) { }

        public EstimateListStatusView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected EstimateListStatusView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        : base(javaReference, transfer) { }

        public EstimateListStatusView(Context context, IAttributeSet attrs, int defStyle)
        : base(context, attrs, defStyle) { }
    }
}
