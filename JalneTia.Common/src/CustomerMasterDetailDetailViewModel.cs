/*
 * Customer detail for a master-detail layout: it skips transition animations, clears its workspace
 * before pushing its view, and pops that view when done.
 */
namespace JalneTia;

public class CustomerMasterDetailDetailViewModel : CustomerDetailViewModel
{
    public override bool UseTransitionAnimations => false;
    public override bool ClearWorkspaceBeforePushingView => true;
    public override bool PopViewFromWorkspaceWhenDone => true;
    
    public CustomerMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<CustomerEntity> list) : base(workspace, list)
    {
    }
}
