/*
 * Master-detail form of the v2 customer detail: it turns transition animations off, clears the
 * workspace before its view is pushed and stays on the workspace when done.
 */
namespace JalneTia 
{
    public class CustomerMasterDetailDetailv2ViewModel : CustomerDetailv2ViewModel
    {
        public override bool UseTransitionAnimations => false;
        public override bool ClearWorkspaceBeforePushingView => true;
        public override bool PopViewFromWorkspaceWhenDone => false;

        public CustomerMasterDetailDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<CustomerEntity> list)
            : base(workspace, list)
        { }
    }
}
