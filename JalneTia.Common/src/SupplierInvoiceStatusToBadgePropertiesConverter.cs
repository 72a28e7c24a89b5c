using System;

namespace JalneTia
{
    /// <summary>
    /// Creates the <see cref="StatusBadgeProperties" /> for a supplier invoice status; the supplier
    /// invoice is read through the given function to see whether it went to the accounting package.
    /// </summary>
    public class SupplierInvoiceStatusToBadgePropertiesConverter : ITypeConverter
    {
        private readonly Func<SupplierInvoiceEntity> _getSupplierInvoice;

        public SupplierInvoiceStatusToBadgePropertiesConverter(Func<SupplierInvoiceEntity> getSupplierInvoice)
        {
            _getSupplierInvoice = getSupplierInvoice;
        }

        public object Convert(object value)
        {
            var supplierInvoice = _getSupplierInvoice?.Invoke();
            if (value == null || supplierInvoice == null)
                return new StatusBadgeProperties();

            if (supplierInvoice.IsSentToAccountingSoftware)
                return new StatusBadgeProperties(StyleHelper.LunchBox, supplierInvoice.StatusCaption);

            // Supplier invoices use the draft and approved codes of sales invoices.
            switch ((int)value)
            {
                case InvoiceStatus.Draft:
                    return new StatusBadgeProperties(StyleHelper.ScrewDriverLight, AppStrings.Draft);
                case InvoiceStatus.Approved:
                    return new StatusBadgeProperties(StyleHelper.Blue, AppStrings.Approved);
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
