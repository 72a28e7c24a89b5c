/*
 * Inspects the current page to find the view model on top, and writes a text dump of the
 * navigation and modal stacks. GetPageName recurses through workspaces, tabs and flyouts so that
 * nested pages are named too.
 */
using System.Text;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia;

public class ViewModelStack
{
    /// <summary>
    /// Null when the current page is not an IView.
    /// </summary>
    public ViewModel PeekFromViewModelStack()
    {
        return AppContext.GetService<IPageManager>().GetCurrentPage() is IView view
            ? view.ViewModel
            : null;
    }

    // Checks if current context's top has a login type
    public bool IsLoginTypeViewModelOnTop()
    {
        // A null view model, from a non-IView page, gives false.
        ViewModel viewModel = AppContext.GetService<IPageManager>().GetCurrentPage() is IView view
           ? view.ViewModel
           : null;
        return viewModel is PinViewModel
            || viewModel is LoginViewModel
            || viewModel is DeviceVerificationViewModel;
    }

    /// <summary>
    /// Gives a "Root:" line of comma-joined navigation pages, then one "Modal(i):" block per modal
    /// page with the bottom page at index 0. Without a main page, both stacks are empty.
    /// </summary>
    public string GetViewsInStackInfo()
    {
        var mainPage = Microsoft.Maui.Controls.Application.Current?.MainPage;

        Page[] modalStack = mainPage?.Navigation?.ModalStack?.ToArray() ?? Array.Empty<Page>();
        Page[] navigationStack = mainPage?.Navigation?.NavigationStack?.ToArray() ?? Array.Empty<Page>();

        var stackInfo = new StringBuilder();

        stackInfo.AppendLine($"Root:\n{string.Join(",", navigationStack.Select(page => GetPageName(page)))}");
        for (var i = 0; i < modalStack.Length; i++)
        {
            stackInfo.AppendLine($"Modal({i}):\n{GetPageName(modalStack[i])}");
        }

        return stackInfo.ToString();
    }

    private string GetPageName(Page page)
    {
        // A NavigationPage that is not an IWorkspace matches no case and falls through to its type
        // name. So does any page type not listed.
        string pageName = page switch
        {
            NavigationPage navigationPage when navigationPage is IWorkspace workspace => GetNavigationPageName(workspace),
            TabbedPage tabbedPage => GetTabbedPageName(tabbedPage),
            FlyoutPage flyoutPage => GetFlyoutPageName(flyoutPage),
            NativeContentPage nativeContentPage => GetNativeContentPageName(nativeContentPage),
            _ => page.GetType().Name
        };

        return pageName;
    }
    private string GetNavigationPageName(IWorkspace workspace)
    {
        // Views that are not Pages contribute only their type name, e.g. "(ListPage,DetailPage)".
        var viewsInfo = workspace.Views.Select(view => view is Page page ? GetPageName(page) : view.GetType().Name).ToArray();
        return $"({string.Join(",", viewsInfo)})";
    }

    private string GetTabbedPageName(TabbedPage tabbedPage)
    {
        // Each child is labelled by its index, one per line, e.g. "Tab(0): HomePage".
        string[] tabsInfo = tabbedPage.Children.Select((child, index) => $"Tab({index}): {GetPageName(child)}").ToArray();
        return $"TabbedPage:\n{string.Join("\n", tabsInfo)}";
    }

    private string GetFlyoutPageName(FlyoutPage flyoutPage)
    {
        string flyoutName = flyoutPage.GetType().Name;
        string flyoutInfo = GetPageName(flyoutPage.Flyout);
        string detailInfo = GetPageName(flyoutPage.Detail);
        return $"FlyoutPage_{flyoutName}\n" +
               $"-Flyout:{flyoutInfo}\n" +
               $"-Detail:{detailInfo}";
    }

    private string GetNativeContentPageName(NativeContentPage nativeContentPage)
    {
        var viewName = nativeContentPage.NativeView.GetType().Name;
        return $"Native_{viewName}";
    }
}
