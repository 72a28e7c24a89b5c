namespace JalneTia
{
    /// <summary>
    /// Searchable picker for a purchaseOrder (used to attach a shared file to one).
    /// </summary>
    public class SearchForPurchaseOrderViewModel : SearchableSelectItemViewModel<PurchaseOrderEntity>
    {
        public SearchForPurchaseOrderViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
