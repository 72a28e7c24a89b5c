/*
 * Derives from CustomerQuickSetupViewModel and only forwards its constructor.
 */
namespace JalneTia
{
    public class CustomerQuickSetupv2ViewModel : CustomerQuickSetupViewModel
    {        
        public CustomerQuickSetupv2ViewModel(IWorkspace workspace)
            : base(workspace)
        { }
    }
}
