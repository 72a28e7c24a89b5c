/*
 * Shows a busy indicator, updates it with progress, or hides it, and the title is optional.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

public interface IBusyIndicatorService
{
    Task ShowAsync(string title = null);

    Task ShowProgressAsync(string title, float progress);

    Task HideAsync();
}
