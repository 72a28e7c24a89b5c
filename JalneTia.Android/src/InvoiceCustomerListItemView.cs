/*
 * A status-style list row for a customer on invoice screens. It binds name, contact, physical
 * address and phone number, and shows a status badge computed from the customer.
 */
using System;
using System.Data.Common;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class InvoiceCustomerListItemView : ListStatusView<CustomerEntity>
    {
        public InvoiceCustomerListItemView(Context context) : base(context)
        {
        }

        public InvoiceCustomerListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected InvoiceCustomerListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public InvoiceCustomerListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Adds the bindings on each call without clearing earlier ones here. StatusBadge is bound
        /// to ShowCISBadge, and its converter also receives a function returning this customer, so
        /// the badge can use more than the bound flag.
        /// </summary>
        protected override void Bind(CustomerEntity item)
        {
            LegacyBindings.Add("TitleText", item, "CustomerName");
            LegacyBindings.Add("SubTitleText", item, "Contact");
            LegacyBindings.Add("DetailText", item, "FormattedPhysicalAddress");
            LegacyBindings.Add("CountText", item, "PhoneNumber");
            LegacyBindings.Add("StatusBadge", item, "ShowCISBadge", LegacyBindingMode.OneWay, new CISContactToBadgePropertiesConverter(() => item));
        }
    }
}
