/*
 * Creates a NavigationPage from a given root page.
 */
namespace JalneTia.Common.Presentation.UserInterfaces.Interfaces;

public interface INavigationPageCreator
{
	NavigationPage CreateNavigationPage(Page rootPage);
}
