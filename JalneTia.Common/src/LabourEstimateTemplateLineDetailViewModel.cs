namespace JalneTia
{
    /// <summary>
    /// Labour line editor of a quote template that can also add a new billing rate.
    /// </summary>
    public class LabourEstimateTemplateLineDetailViewModel : EstimateTemplateLineDetailViewModel
    {
        public LabourEstimateTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public async Task<bool> AddNewWorkType()
        {
            // Only whether anything was edited is returned; the second value is dropped.
            var (edited, _) = await SettingsHelper.AddNewBillingRate(Workspace);
            return edited;
        }
    }
}
