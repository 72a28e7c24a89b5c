namespace JalneTia
{
    /// <summary>
    /// Picks the quote lines to copy onto a line-item-selection invoice.
    /// </summary>
    public class SelectEstimateLineForNewInvoiceViewModel : SelectItemViewModel<EstimateLineEntity>
    {
        public SelectEstimateLineForNewInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
            AllowMultiSelect = true;
            AllowSelectNone = false;
            AllowCancel = true;
        }
    }
}
