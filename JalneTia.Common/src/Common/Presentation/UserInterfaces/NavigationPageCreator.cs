/*
 * Wraps the given root page in a new WorkspaceFacade and returns it as a NavigationPage.
 */
using Microsoft.Maui.Controls;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia.Common.Presentation.UserInterfaces;

public class NavigationPageCreator : INavigationPageCreator
{
    public NavigationPage CreateNavigationPage(Page rootPage) 
    {
        return new WorkspaceFacade(rootPage);
    }
}
