namespace JalneTia
{
    /// <summary>
    /// Misc line editor; the base editor's behaviour as it is.
    /// </summary>
    public class MiscPurchaseOrderLineDetailViewModel : PurchaseOrderLineDetailViewModel
    {
        public MiscPurchaseOrderLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
