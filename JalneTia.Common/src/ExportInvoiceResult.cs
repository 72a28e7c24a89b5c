/*
 * Holds the outcome of exporting an invoice: success, authentication state, messages and the
 * invoice involved.
 */
namespace JalneTia
{
    public class ExportInvoiceResult
    {
        #region Properties
        public bool Result { get; set; }
        public bool IsAuthenticated { get; set; }
        public string Messages { get; set; }
        public InvoiceEntity Invoice { get; set; }
        public InvoiceEntity AttachedInvoice { get; private set; }
        #endregion
    }
}
