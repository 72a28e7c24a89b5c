using System.Threading.Tasks;
using JalneTia.Common.Presentation.UserInterfaces;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Presentation.UserInterfaces.Interfaces;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    /// <summary>
    /// Modal pages go through the page queue, so a modal shown or dismissed while another page
    /// transition runs waits for it.
    /// </summary>
    public class MonoDroidModalService(IPageManager pageManager, INavigationPageCreator navigationPageCreator, IPageQueueService pageQueueService)
        : ModalService(pageManager, navigationPageCreator)
    {
        public override Task ShowAsync(Page page, INavigation navigation = null, bool isAnimated = true)
            => pageQueueService.Enqueue(() => base.ShowAsync(page, navigation, isAnimated));

        public override Task DismissAsync(INavigation navigation = null, bool isAnimated = true)
            => pageQueueService.Enqueue(() => base.DismissAsync(navigation, isAnimated));
    }
}
