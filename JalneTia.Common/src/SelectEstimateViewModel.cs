/*
 * A picker for EstimateEntity items, with all behaviour inherited from SelectItemViewModel.
 */
namespace JalneTia
{
    public class SelectEstimateViewModel : SelectItemViewModel<EstimateEntity>
    {
        public SelectEstimateViewModel() : base()
        {
        }

        public SelectEstimateViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
