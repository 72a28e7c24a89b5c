using System;

namespace JalneTia
{
    /// <summary>
    /// Creates the <see cref="StatusBadgeProperties" /> for an invoice status. The status alone is
    /// not enough for an approved invoice (paid, overdue or unpaid), so the invoice is read through
    /// the given function each time, which gives the current invoice rather than a copy.
    /// </summary>
    public class InvoiceStatusFromInvoiceToBadgePropertiesConverter : ITypeConverter
    {
        private readonly Func<InvoiceEntity> _getInvoice;

        public InvoiceStatusFromInvoiceToBadgePropertiesConverter(Func<InvoiceEntity> getInvoice)
        {
            _getInvoice = getInvoice;
        }

        public object Convert(object value)
        {
            var invoice = _getInvoice?.Invoke();
            if (value == null || invoice == null)
                return new StatusBadgeProperties();

            // Being sent to the accounting package takes priority over the status, as in
            // InvoiceEntity.StatusCaption.
            if (invoice.IsSentToAccountingSoftware)
                return new StatusBadgeProperties(StyleHelper.LunchBox, invoice.StatusCaption);

            switch ((int)value)
            {
                case InvoiceStatus.Draft:
                    return new StatusBadgeProperties(StyleHelper.ScrewDriverLight, AppStrings.Draft);
                case InvoiceStatus.Approved:
                    if (invoice.IsFullyPaid)
                        return new StatusBadgeProperties(StyleHelper.IcePack, AppStrings.Paid);
                    if (invoice.DueDate < AppContext.Current.GetToday())
                        return new StatusBadgeProperties(StyleHelper.Laser, AppStrings.Overdue);
                    return new StatusBadgeProperties(StyleHelper.Blue, AppStrings.Unpaid);
                case InvoiceStatus.Cancelled:
                    return new StatusBadgeProperties(StyleHelper.Soap, AppStrings.Cancelled);
                default:
                    return new StatusBadgeProperties();
            }
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }
    }
}
