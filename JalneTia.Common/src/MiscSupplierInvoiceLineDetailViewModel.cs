namespace JalneTia
{
    /// <summary>
    /// Misc line editor; the base editor's behaviour as it is.
    /// </summary>
    public class MiscSupplierInvoiceLineDetailViewModel : SupplierInvoiceLineDetailViewModel
    {
        public MiscSupplierInvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
