/*
 * Fills a row of the invoice list from one InvoiceEntity: invoice number as title, customer and
 * location caption as subtitle, last email status, description, total as currency, and a status
 * badge. Every binding is OneWay, so the row never changes the invoice. The constructors only pass
 * through to ListStatusView; the IntPtr one is the form the Xamarin.Android runtime uses to wrap
 * an existing Java object.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using LabelledCells;
using JalneTia.Common;

namespace JalneTia
{
    public class InvoiceListStatusView : ListStatusView<InvoiceEntity>
    {
        public InvoiceListStatusView(Context context) : base(context)
        {
        }

        public InvoiceListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected InvoiceListStatusView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public InvoiceListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void Bind(InvoiceEntity item)
        {
            Bindings.Add("TitleText", item, "InvoiceNumber", BindingMode.OneWay);
            Bindings.Add("SubTitleText", item, "CustomerAndCustomerLocationCaption", BindingMode.OneWay);
            Bindings.Add("DetailText", item, "LastEmailStatus", BindingMode.OneWay, new EmailStatusToStringConverter());
            Bindings.Add("ExtraDetailText", item, "Description", BindingMode.OneWay);
            Bindings.Add("CountText", item, "Total", BindingMode.OneWay, new CurrencyToStringTypeConverter());

            // The badge converter is bound to Status but also receives a closure returning the
            // invoice itself, so it has the whole item at hand when building badge properties.
            Bindings.Add("StatusBadge", item, "Status", BindingMode.OneWay, new InvoiceStatusFromInvoiceToBadgePropertiesConverter(() => item));
        }
    }
}
