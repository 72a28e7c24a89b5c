namespace JalneTia
{
    /// <summary>
    /// Miscellaneous line editor of a quote template; it uses the base behaviour as it is.
    /// </summary>
    public class MiscEstimateTemplateLineDetailViewModel : EstimateTemplateLineDetailViewModel
    {
        public MiscEstimateTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
