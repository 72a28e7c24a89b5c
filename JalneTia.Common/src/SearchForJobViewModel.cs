namespace JalneTia
{
    /// <summary>
    /// Searchable picker for a job (used to attach a shared file to one).
    /// </summary>
    public class SearchForJobViewModel : SearchableSelectItemViewModel<JobEntity>
    {
        public SearchForJobViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
