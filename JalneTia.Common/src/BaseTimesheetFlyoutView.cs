/*
 * Builds a flyout page whose flyout pane shows a platform view supplied by the subclass through
 * CreateNativeView, and whose detail pane starts as a "no day selected" placeholder. SetupFlyout
 * hands that view to the view model. The view model later reads the current detail page as an
 * IWorkspace through a delegate.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;

public abstract class BaseTimesheetFlyoutView : BaseFlyoutPage<TimesheetFlyoutViewModel>
{
    private readonly IPageManager _pageManager;

    protected BaseTimesheetFlyoutView(TimesheetFlyoutViewModel viewModel) : base(viewModel)
    {
        _pageManager = AppContext.GetService<IPageManager>();
        SetupPage();

        // The delegate reads Detail each time it is called, so it sees whatever detail page is
        // current at that moment.
        viewModel.GetDetailWorkspaceFunc = () => Detail as IWorkspace;
    }

    protected abstract IView CreateNativeView();

    protected override Page SetupFlyout()
    {
        // When the view model is not a TimesheetsViewModel, no flyout page is built and null is
        // returned.
        if (ViewModel is not TimesheetsViewModel viewModel)
            return null;

        var nativeView = CreateNativeView();
        viewModel.View = nativeView;

        var nativeContentPage = new NativeContentPage(nativeView);
        var modernContentPage = _pageManager.CreatePage(nativeContentPage);
        modernContentPage.Title = AppStrings.Timesheets;
        var navigationPage = new NavigationPage(nativeContentPage)
        {
            Title = modernContentPage.Title
        };

        return navigationPage;
    }

    protected override Page SetupDetail()
    {
        return new WorkspaceFacade(new PlaceholderView
        {
            Label = AppStrings.NoDaySelected
        });
    }
}
