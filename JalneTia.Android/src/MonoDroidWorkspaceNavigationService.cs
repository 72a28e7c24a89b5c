using System.Threading.Tasks;
using JalneTia.Common.Presentation.UserInterfaces;
using JalneTia.Presentation.UserInterfaces.Interfaces;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    /// <summary>
    /// Workspace pushes and pops go through the page queue, one transition at a time.
    /// </summary>
    public class MonoDroidWorkspaceNavigationService(IPageQueueService pageQueueService) : WorkspaceNavigationService
    {
        public override Task PushViewAsync(NavigationPage navigationPage, Page page, bool animated = true)
            => pageQueueService.Enqueue(() => base.PushViewAsync(navigationPage, page, animated));

        public override Task PopViewAsync(NavigationPage navigationPage, bool animated = true)
            => pageQueueService.Enqueue(() => base.PopViewAsync(navigationPage, animated));
    }
}
