/*
 * Builds a tabbed workspace from the view model's menu items and keeps the last chosen tab in
 * shared preferences under the UserPreferences group. The constructor builds all tabs once. The
 * first appearance picks a starting tab: the view model's key, else the saved key, else the
 * dashboard. Tab changes are stored only from that first appearance onward. While the page is
 * showing, a message can switch it to the freemium promotion tab.
 */
#region

using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Devices;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;
using JalneTia.Common.Framework.Helpers;
using JalneTia.Common.Pages.Common.Controls.TabbedPage;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Freemium;

#endregion

namespace JalneTia.Common.Pages.Main;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WorkshopView : BadgedTabbedPage, IView, IDisposable, IBind, IUnbind
{
    private readonly IRouteService _routeService;
    private readonly IPageManager _pageManager;
    private readonly IMessagingService _messagingService;

    private bool _isDisposed;

    /// <summary>
    /// _shouldLoadTab stays true only until the first OnAppearing, so later appearances keep the
    /// user's tab; _shouldSaveTab turns true at that same moment.
    /// </summary>
    private bool _shouldLoadTab = true;
    private bool _shouldSaveTab;

    public WorkshopView(WorkshopViewModel viewModel)
    {
        _routeService = AppContext.GetService<IRouteService>();
        _pageManager = AppContext.GetService<IPageManager>();
        _messagingService = AppContext.GetService<IMessagingService>();

        InitializeComponent();

        ViewModel = viewModel;
        BindingContext = viewModel;

        NavigationPage.SetHasNavigationBar(this, false);

        // SetupTabs needs ViewModel already assigned, since it returns early unless ViewModel is a
        // WorkshopViewModel.
        SetupTabs();
    }

    public ViewModel ViewModel { get; }
    public bool IsDisposed => _isDisposed;

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (ViewModel is not WorkshopViewModel viewModel)
        {
            return;
        }

        viewModel.RefreshBadgesState();

        if (_shouldLoadTab)
        {
            // SetInitialTab is async void, so on Android tablets the tab switch lands after its
            // delay, once OnAppearing has already returned.
            SetInitialTab(viewModel.InitialNavigationKey);
        }

        _shouldLoadTab = false;
        _shouldSaveTab = true;

        
        // Subscribed on each appearance and removed in OnDisappearing, so the message only
        // switches tabs while this page is showing.
        _messagingService.Subscribe<NavigateToFreemiumTabMessage>(this, NavigateToFreemiumTab);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        
        _messagingService.Unsubscribe<NavigateToFreemiumTabMessage>(this);
    }

    public void Dispose()
    {
        if (IsDisposed)
        {
            return;
        }

        _isDisposed = true;
    }

    public void Bind(object item) { }

    public void Unbind() { }

    private void SetupTabs()
    {
        if (ViewModel is not WorkshopViewModel viewModel)
        {
            return;
        }

        viewModel.ClearMenuItems();

        foreach (var menuItem in viewModel.GetMenuItems())
        {
            // Each menu item's route resolves to a view model whose View becomes a page, wrapped
            // in a BadgedNavigationPage carrying the item's label, navigation key and icon glyph.
            var routeViewModel = _routeService.GetViewModel(menuItem.Route);
            var menuItemPage = _pageManager.CreatePage(routeViewModel.View);

            if (menuItemPage is FlyoutPage flyoutPage)
            {
                flyoutPage.Title = menuItem.Label;
            }

            var navigationPage = new BadgedNavigationPage(menuItemPage)
            {
                Title = menuItem.Label,
                NavigationKey = menuItem.NavigationKey,
                IconImageSource = new FontImageSource
                {
                    FontFamily = ((FontImageSourceType?)FontImageSourceType.FontAwesomeLight).ConvertToFontReference(),
                    Size = 24,
                    Glyph = menuItem.IconGlyph,
                    Color = StyleHelper.Slate
                }
            };

            // The tab's badge text follows the menu item's BadgeText through this binding, so
            // badge changes appear without rebuilding tabs.
            navigationPage.Bind(
                BadgedNavigationPage.BadgeTextProperty,
                nameof(INavigationMenuItem.BadgeText),
                source: menuItem
            );

            // The route's view model gets the wrapping navigation page as its workspace.
            routeViewModel.Workspace = navigationPage;
            Children.Add(navigationPage);
        }
    }

    protected override void OnCurrentPageChanged()
    {
        base.OnCurrentPageChanged();

        // Tabs without a navigation key are never saved.
        if (CurrentPage is not BadgedNavigationPage badgedNavigationPage
            || badgedNavigationPage.NavigationKey is null )
        {
            return;
        }

        var navigationKey = badgedNavigationPage.NavigationKey.Value;
        SaveCurrentTab(navigationKey);
    }

    private async void SetInitialTab(PageNavigationKey? pageNavigationKey = null)
    {
        var deviceInfo = Microsoft.Maui.Devices.DeviceInfo.Current;

        // When using a tablet in portrait mode and then changing the orientation using the keyboard,
        // the delay avoids incorrectly setting the secondary pane transition position after the Tabs page is shown. 
        if (deviceInfo.Idiom == DeviceIdiom.Tablet && deviceInfo.Platform == DevicePlatform.Android)
        {
            await Task.Delay(300);
        }

        // An explicit key wins; the saved key is read only when none was given, and with neither
        // the current tab stays as it is.
        pageNavigationKey ??= LoadSavedTab();

        if (pageNavigationKey is null)
        {
            return;
        }

        NavigateToTab(pageNavigationKey);
    }

    private void NavigateToTab(PageNavigationKey? pageNavigationKey)
    {
        var menuItems = Children.OfType<BadgedNavigationPage>().ToArray();

        // A key with no matching tab, such as a saved value whose tab is not in the menu, falls
        // back to the Dashboard tab; if that is missing too, nothing changes.
        var targetPage = menuItems.FirstOrDefault(page => page.NavigationKey == pageNavigationKey)
                         ?? menuItems.FirstOrDefault(page => page.NavigationKey == PageNavigationKey.Dashboard);

        if (targetPage is null)
        {
            return;
        }

        CurrentPage = targetPage;
    }

    private PageNavigationKey? LoadSavedTab()
    {
        var userInterfaceService = AppContext.GetService<ISharedPreferencesService>();

        const string sharedPreferenceKey = "UserPreferences";
        var savedTabNavigationKey = userInterfaceService.GetInteger("LastPageNavigationKey", sharedPreferenceKey);

        // Enum.IsDefined rejects stored integers that name no PageNavigationKey member, so an
        // unknown number yields null instead of a cast to an undefined value.
        var isValidSavedTab = savedTabNavigationKey is not null
                              && Enum.IsDefined(typeof(PageNavigationKey), savedTabNavigationKey);

        return isValidSavedTab ? (PageNavigationKey)savedTabNavigationKey!.Value : null;
    }

    private void SaveCurrentTab(PageNavigationKey navigationKey)
    {
        if (!_shouldSaveTab)
        {
            return;
        }

        var userInterfaceService = AppContext.GetService<ISharedPreferencesService>();

        const string sharedPreferenceKey = "UserPreferences";
        userInterfaceService.SetInteger("LastPageNavigationKey", (int)navigationKey, sharedPreferenceKey);
    }

    public async void ReloadCurrentTab()
    {
        if (CurrentPage is not BadgedNavigationPage navigationPage)
        {
            return;
        }

        // Pop any pages from the navigation stack, leaving only the menu page
        
        for (var i = navigationPage.Views.Length - 1; i > 0; i--)
        {
            // Runs once per view above the root: with Views.Length 3, i takes 2 and 1, popping two
            // views and leaving the menu page.
            await navigationPage.PopViewAsync(animated: false);
        }

        if (navigationPage.CurrentPage is not IView view)
        {
            return;
        }

        // Refreshable view models reload asynchronously; any other view model falls back to
        // LoadDefaultData.
        if (view.ViewModel is IRefreshableViewModel refreshableViewModel)
        {
            await refreshableViewModel.RefreshStateAsync();
        }
        else
        {
            view.ViewModel.LoadDefaultData();
        }
    }
    
    private void NavigateToFreemiumTab(NavigateToFreemiumTabMessage message)
    {
        // Goes through NavigateToTab, so if no promotion tab exists the dashboard tab is selected
        // instead.
        NavigateToTab(PageNavigationKey.FreemiumTrialPromotional);
    }
}
