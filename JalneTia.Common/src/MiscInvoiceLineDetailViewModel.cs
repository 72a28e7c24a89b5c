namespace JalneTia
{
    /// <summary>
    /// Misc line editor; the base editor's behaviour as it is.
    /// </summary>
    public class MiscInvoiceLineDetailViewModel : InvoiceLineDetailBaseViewModel
    {
        public MiscInvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
