namespace JalneTia.Common.Presentation.UserInterfaces.Interfaces;

/// <summary>
/// CreatePage turns an IView into a Page. The other two members only read the current page state.
/// </summary>
public interface IPageManager
{
	Page CreatePage(IView view);

	/// <summary>
	/// Gets the current page.
	/// </summary>
	/// <returns>The current page.</returns>
	Page GetCurrentPage();

	/// <summary>
	/// Gets the current <see cref="NavigationPage"/>.
	/// </summary>
	/// <returns>The current navigation page.</returns>
	NavigationPage GetCurrentNavigationPage();
}
