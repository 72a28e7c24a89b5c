/*
 * A picker for JobEntity items that uses SelectItemViewModel's behaviour unchanged.
 */
namespace JalneTia
{
    public class SelectJobViewModel : SelectItemViewModel<JobEntity>
    {
        public SelectJobViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
