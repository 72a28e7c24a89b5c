/*
 * Estimate detail for a master-detail layout, tied to a parent entity: it skips transition
 * animations, clears its workspace before pushing, and pops when done.
 */
namespace JalneTia;

public class EstimateMasterDetailDetailViewModel : EstimateDetailViewModel
{
    public override bool UseTransitionAnimations => false;
    public override bool ClearWorkspaceBeforePushingView => true;
    public override bool PopViewFromWorkspaceWhenDone => true;
    
    public EstimateMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<EstimateEntity> list, Entity parent) : base(workspace, list, parent)
    {
    }
}
