/*
 * A navigation page that hands its push and pop requests to a workspace navigation service,
 * resolved from the app context at construction, and passes itself as the target.
 */
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia
{
  public class MauiWorkspace : NavigationPage, IMauiWorkspace
  {
    private readonly IWorkspaceNavigationService _workspaceNavigationService;

    public MauiWorkspace() => _workspaceNavigationService = AppContext.GetService<IWorkspaceNavigationService>();

    public MauiWorkspace(Page page) : base(page) => _workspaceNavigationService = AppContext.GetService<IWorkspaceNavigationService>();

    public IEnumerable<Page> PageCollection => Navigation.NavigationStack.ToList();

    public async Task PushViewAsync(IView view, bool animated = true)
    {
      // Only Page instances can enter the navigation stack, so any other view is rejected before
      // the service is called.
      if(view is not Page page)
      {
        throw new ArgumentException($"View {view.GetType()} must be {typeof(Page)}");
      }

      await _workspaceNavigationService.PushViewAsync(this, page, animated);
    }

    public async Task PopViewAsync(bool animated = true) => await _workspaceNavigationService.PopViewAsync(this, animated);
  }
}
