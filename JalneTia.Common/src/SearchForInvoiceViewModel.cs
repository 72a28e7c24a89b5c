namespace JalneTia
{
    /// <summary>
    /// Searchable picker for a invoice (used to attach a shared file to one).
    /// </summary>
    public class SearchForInvoiceViewModel : SearchableSelectItemViewModel<InvoiceEntity>
    {
        public SearchForInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
