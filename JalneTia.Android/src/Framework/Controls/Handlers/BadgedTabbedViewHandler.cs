using System.ComponentModel;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.BottomNavigation;
using JalneTia.Common.Pages.Common.Controls.TabbedPage;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Handlers;
using View = Android.Views.View;

namespace JalneTia.Framework.Controls.Handlers
{
    /// <summary>
    /// Tabbed page handler whose platform view is the page pager; each tab of the bottom navigation
    /// bar shows the badge text and colours of its BadgedNavigationPage, and follows their changes.
    /// </summary>
    public class BadgedTabbedViewHandler : ViewHandler<ITabbedView, View>, ITabbedViewHandler
    {
        public BadgedTabbedViewHandler() : base(TabbedViewHandler.Mapper, TabbedViewHandler.CommandMapper)
        {
        }

        public BadgedTabbedViewHandler(IPropertyMapper mapper) : base(mapper ?? TabbedViewHandler.Mapper)
        {
        }

        public BadgedTabbedViewHandler(IPropertyMapper mapper, CommandMapper commandMapper = null)
            : base(mapper ?? TabbedViewHandler.Mapper, commandMapper ?? TabbedViewHandler.CommandMapper)
        {
        }

        ITabbedView ITabbedViewHandler.VirtualView => VirtualView;

        // Paging is done by the tab bar only, as BadgedTabbedPage turns swipe paging off.
        protected override View CreatePlatformView() => new ViewPager2(MauiContext.Context) { UserInputEnabled = false };

        protected override void ConnectHandler(View platformView)
        {
            base.ConnectHandler(platformView);

            if (VirtualView is TabbedPage tabbedPage)
            {
                tabbedPage.ChildAdded += OnChildAdded;
                foreach (var page in tabbedPage.Children)
                {
                    page.PropertyChanged += OnPagePropertyChanged;
                }
            }

            UpdateBadges();
        }

        protected override void DisconnectHandler(View platformView)
        {
            if (VirtualView is TabbedPage tabbedPage)
            {
                tabbedPage.ChildAdded -= OnChildAdded;
                foreach (var page in tabbedPage.Children)
                {
                    page.PropertyChanged -= OnPagePropertyChanged;
                }
            }

            base.DisconnectHandler(platformView);
        }

        private void OnChildAdded(object sender, ElementEventArgs e)
        {
            e.Element.PropertyChanged += OnPagePropertyChanged;
            UpdateBadges();
        }

        private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is nameof(BadgedNavigationPage.BadgeText) or nameof(BadgedNavigationPage.BadgeBackgroundColor) or nameof(BadgedNavigationPage.BadgeTextColor))
            {
                UpdateBadges();
            }
        }

        /// <summary>
        /// Tab items are numbered by page index; a page without badge text has its badge removed.
        /// </summary>
        protected void UpdateBadges()
        {
            if (VirtualView is not TabbedPage tabbedPage || FindBottomNavigationView() is not { } bottomNavigationView)
            {
                return;
            }

            for (var index = 0; index < tabbedPage.Children.Count; index++)
            {
                if (tabbedPage.Children[index] is not BadgedNavigationPage page)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(page.BadgeText))
                {
                    bottomNavigationView.RemoveBadge(index);
                    continue;
                }

                var badge = bottomNavigationView.GetOrCreateBadge(index);
                badge.Text = page.BadgeText;
                badge.BackgroundColor = page.BadgeBackgroundColor.ToAndroid();
                badge.BadgeTextColor = page.BadgeTextColor.ToAndroid();
            }
        }

        // The tab bar is the view of the fragment held in the tabLayout container of the page's root view.
        private BottomNavigationView FindBottomNavigationView()
        {
            return PlatformView?.RootView?.FindViewById(Resource.Id.tabLayout) is AndroidX.Fragment.App.FragmentContainerView { Fragment: { View: BottomNavigationView bottomNavigationView } }
                ? bottomNavigationView
                : null;
        }
    }
}
