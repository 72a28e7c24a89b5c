namespace JalneTia
{
    /// <summary>
    /// Searchable picker for a estimate (used to attach a shared file to one).
    /// </summary>
    public class SearchForEstimateViewModel : SearchableSelectItemViewModel<EstimateEntity>
    {
        public SearchForEstimateViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
