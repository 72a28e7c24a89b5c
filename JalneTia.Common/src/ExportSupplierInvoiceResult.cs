/*
 * Holds the outcome of exporting a supplier invoice: success, authentication state, messages and
 * the supplier invoice involved.
 */
namespace JalneTia
{
    public class ExportSupplierInvoiceResult
    {
        #region Properties
        public bool Result { get; set; }
        public bool IsAuthenticated { get; set; }
        public string Messages { get; set; }
        public SupplierInvoiceEntity SupplierInvoice { get; set; }
        public SupplierInvoiceEntity AttachedSupplierInvoice { get; private set; }
        #endregion
    }
}
