/*
 * Pushes a page onto, or pops one from, a given NavigationPage, animated by default.
 */
namespace JalneTia.Common.Presentation.UserInterfaces.Interfaces;

public interface IWorkspaceNavigationService
{
	Task PushViewAsync(NavigationPage navigationPage, Page page, bool animated = true);
	Task PopViewAsync(NavigationPage navigationPage, bool animated = true);
}
