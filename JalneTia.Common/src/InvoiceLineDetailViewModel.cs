namespace JalneTia
{
    /// <summary>
    /// Editor for an existing invoice line of any kind.
    /// </summary>
    public class InvoiceLineDetailViewModel : InvoiceLineDetailBaseViewModel
    {
        public InvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
