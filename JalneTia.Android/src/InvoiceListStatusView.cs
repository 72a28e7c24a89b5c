/*
 * Presents an invoice as a list status row: invoice number as title, the customer and location
 * caption, last email status, description, formatted total and a status badge. Bind registers
 * one-way bindings from the given invoice to each of these slots.
 */
using Android.Content;
using Android.Util;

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

        protected InvoiceListStatusView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public InvoiceListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void Bind(InvoiceEntity item)
        {
            LegacyBindings.Add(nameof(TitleText), item, nameof(InvoiceEntity.InvoiceNumber), LegacyBindingMode.OneWay);
            LegacyBindings.Add(nameof(SubTitleText), item, nameof(InvoiceEntity.CustomerAndCustomerLocationCaption), LegacyBindingMode.OneWay);
            // The email status enum value is turned into display text by its converter.
            LegacyBindings.Add(nameof(DetailText), item, nameof(InvoiceEntity.LastEmailStatus), LegacyBindingMode.OneWay, new EmailStatusToStringConverter());
            LegacyBindings.Add(nameof(ExtraDetailText), item, nameof(InvoiceEntity.Description), LegacyBindingMode.OneWay);
            LegacyBindings.Add(nameof(CountText), item, nameof(InvoiceEntity.Total), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            // The badge converter receives a closure that returns the invoice, so it can read more
            // of the invoice than the Status value the binding passes.
            LegacyBindings.Add(nameof(StatusBadge), item, nameof(InvoiceEntity.Status), LegacyBindingMode.OneWay, new InvoiceStatusFromInvoiceToBadgePropertiesConverter(() => item));
        }
    }
}
