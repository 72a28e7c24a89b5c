/*
 * Forwards show, progress and hide calls to the busy indicator service, resolved afresh on each
 * call; the methods are async void, so callers cannot await them.
 */
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

namespace JalneTia;

public class ProgressDialogHelper
{
    public async void Show(string title)
    {
        await AppContext.GetService<IBusyIndicatorService>().ShowAsync(title);
    }


    public async void ShowProgress(string title, float progress)
    {
        await AppContext.GetService<IBusyIndicatorService>().ShowProgressAsync(title, progress);
    }


    public async void Hide()
    {
        await AppContext.GetService<IBusyIndicatorService>().HideAsync();
    }
}
