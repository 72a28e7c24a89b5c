/*
 * Shows and dismisses modal pages; navigation is optional and animation is on by default.
 */
namespace JalneTia.Common.Presentation.UserInterfaces.Interfaces;

public interface IModalService
{
	Task ShowAsync(Page page, INavigation navigation = null, bool isAnimated = true);

	Task DismissAsync(INavigation navigation = null, bool isAnimated = true);
}
