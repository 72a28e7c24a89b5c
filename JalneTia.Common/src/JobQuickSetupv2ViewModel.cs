/*
 * Adds nothing to JobQuickSetupViewModel and only passes the workspace on.
 */
namespace JalneTia
{
    public class JobQuickSetupv2ViewModel : JobQuickSetupViewModel
    {
        public JobQuickSetupv2ViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
