/*
 * Extends the badged tabbed handler for a tabbed page backed by a ViewPager2. After connecting, it
 * waits briefly and then finds the tab layout and content views in the root view. It subscribes to
 * keyboard messages that hide the tabs while the keyboard is shown, and DisconnectHandler
 * unsubscribes. It also hooks the bottom navigation's reselect event so that reselecting a tab
 * reloads it on a WorkshopView, with the first such event skipped.
 */
using Android.Views;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Navigation;
using JalneTia.Common.Pages.Main;
using JalneTia.Framework.Controls.Handlers;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Utilities;
using View = Android.Views.View;

namespace JalneTia;

public class WorkshopViewHandler : BadgedTabbedViewHandler
{
    private readonly IMessagingService _messagingService;
    /// <summary>
    /// Set by the first ItemReselected event, which is consumed without reloading.
    /// </summary>
    private bool _hasSetInitialTab;

    public WorkshopViewHandler()
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        RegisterPropertyHandlers();
    }

    public WorkshopViewHandler(Microsoft.Maui.IPropertyMapper mapper)
        : base(mapper)
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        RegisterPropertyHandlers();
    }

    public WorkshopViewHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper = null)
        : base(mapper, commandMapper)
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        RegisterPropertyHandlers();
    }

    void RegisterPropertyHandlers()
    {
    }

    protected override async void ConnectHandler(View platformView)
    {
        base.ConnectHandler(platformView);

        // The lookups below happen 100 ms after the base connection. Because the method is async
        // void, the caller does not wait for them.
        await Task.Delay(100);

        // Continues only with a TabbedPage virtual view and a ViewPager2 platform view that has a
        // root view.
        if (VirtualView is not TabbedPage ||
            PlatformView is not ViewPager2 { RootView: {} rootView })
        {
            return;
        }

        var tabLayout = rootView.FindViewById(Resource.Id.tabLayout);
        var layoutContent = rootView.FindViewById(Resource.Id.layoutContent);

        // The found views are captured by the lambda, so every later message acts on these same
        // instances. The subscription is keyed to this handler.
        _messagingService.Subscribe<KeyboardNotificationMessage>(this, message => KeyboardStateChangedHandler(message, tabLayout, layoutContent));

        SetupItemReselectedListeners();
    }

    private void KeyboardStateChangedHandler(KeyboardNotificationMessage message, View tabLayout, View layoutContent)
    {
        // Returns without changes if either view is missing, the content view lacks margin layout
        // parameters, or resources are unavailable.
        if (tabLayout == null ||
            layoutContent == null ||
            layoutContent.LayoutParameters is not ViewGroup.MarginLayoutParams marginLayoutParams ||
            tabLayout.Context?.Resources == null)
        {
            return;
        }

        // When the keyboard is shown, the tabs are Gone and the bottom margin is 0, so the content
        // takes that space. When it is hidden, the tabs are Visible and the margin is restored
        // from the spacing dimension.
        tabLayout.Visibility = message.KeyboardShown ? ViewStates.Gone : ViewStates.Visible;
        marginLayoutParams.BottomMargin = message.KeyboardShown ? 0 : tabLayout.Context.Resources.GetDimensionPixelSize(Resource.Dimension.non_scaling_spacing_sm);
    }

    protected override void DisconnectHandler(View platformView)
    {
        base.DisconnectHandler(platformView);

        _messagingService.Unsubscribe<KeyboardNotificationMessage>(this);
    }

    private BottomNavigationView GetBottomNavigationView()
    {
        if (PlatformView is not ViewPager2 { RootView: {} rootView })
        {
            return null;
        }

        // The tabLayout id resolves to a FragmentContainerView, and the BottomNavigationView is
        // the root view of the fragment it hosts.
        if (rootView.FindViewById(Resource.Id.tabLayout) is AndroidX.Fragment.App.FragmentContainerView { Fragment: AndroidX.Fragment.App.Fragment fragment })
        {
            if (fragment.View is BottomNavigationView bottomNavigationView)
            {
                return bottomNavigationView;
            }
        }

        return null;
    }

    private void SetupItemReselectedListeners()
    {
        var bottomNavigationView = GetBottomNavigationView();

        if (bottomNavigationView == null)
        {
            return;
        }

        bottomNavigationView.ItemReselected += (_, _) =>
        {
            if (!_hasSetInitialTab)
            {
                _hasSetInitialTab = true;
                return;
            }

            if (VirtualView is WorkshopView workshopView)
            {
                // Reselections after the first reload the current tab. Other virtual view types
                // are ignored.
                workshopView.ReloadCurrentTab();
            }
        };
    }
}
