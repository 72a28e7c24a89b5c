/*
 * Pushes or pops pages on a given NavigationPage and returns a task that finishes when the
 * navigation completes. Both methods are virtual, so subclasses can override them.
 */
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia.Common.Presentation.UserInterfaces
{
    public class WorkspaceNavigationService : IWorkspaceNavigationService
    {
        public virtual async Task PushViewAsync(NavigationPage navigationPage, Page page, bool animated = true)
        {
            await navigationPage.PushAsync(page, animated);
        }

        public virtual async Task PopViewAsync(NavigationPage navigationPage, bool animated = true)
        {
            await navigationPage.PopAsync(animated);
        }
    }
}
