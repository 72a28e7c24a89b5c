namespace JalneTia
{
    /// <summary>
    /// Searchable picker for a supplierInvoice (used to attach a shared file to one).
    /// </summary>
    public class SearchForSupplierInvoiceViewModel : SearchableSelectItemViewModel<SupplierInvoiceEntity>
    {
        public SearchForSupplierInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
