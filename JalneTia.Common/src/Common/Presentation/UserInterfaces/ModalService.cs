/*
 * Pushes and pops modal pages, using the navigation of the page manager's current page when no
 * navigation is given. Each page shown is wrapped in a navigation page from the injected creator.
 */
using Microsoft.Maui.Controls;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia.Common.Presentation.UserInterfaces;

public class ModalService(IPageManager pageManager, INavigationPageCreator navigationPageCreator) : IModalService
{
    public virtual async Task ShowAsync(Page page, INavigation navigation = null, bool isAnimated = true)
    {
        navigation = navigation ?? pageManager.GetCurrentPage()?.Navigation;

        var navigationPage = navigationPageCreator.CreateNavigationPage(page);

        // With no navigation available, the wrapped page is created but never shown.
        if (navigation != null)
        {
            await navigation.PushModalAsync(navigationPage, isAnimated);
        }
    }

    public virtual async Task DismissAsync(INavigation navigation = null, bool isAnimated = true)
    {
        navigation = navigation ?? pageManager.GetCurrentPage()?.Navigation;

        // Popping is skipped when the modal stack is empty.
        if (navigation == null || !navigation.ModalStack.Any())
        {
            return;
        }

        await navigation.PopModalAsync(isAnimated);
    }
}
