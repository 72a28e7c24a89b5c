using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Badges.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// The "More" tab: the menu items that did not fit on the tab bar, each opening its route's
    /// screen in this tab's workspace.
    /// </summary>
    public class MoreViewModel : ViewModel
    {
        private readonly IMainNavigationService _mainNavigationService;
        private readonly IRouteService _routeService;
        private readonly IBadgeService _badgeService;

        public MoreViewModel(IMainNavigationService mainNavigationService, IRouteService routeService, IBadgeService badgeService)
        {
            _mainNavigationService = mainNavigationService;
            _routeService = routeService;
            _badgeService = badgeService;
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.More;

        /// <summary>
        /// Read afresh each time, so items follow role, feature and freemium changes.
        /// </summary>
        public INavigationMenuItem[] MenuItems => _mainNavigationService.SubMenuItems.ToArray();

        public IRelayCommand<INavigationMenuItem> OpenMenuItemCommand => new RelayCommand<INavigationMenuItem>(OpenMenuItem);

        protected override void OnLoadDefaultData()
        {
            RefreshBadges();
        }

        public void RefreshBadges()
        {
            var menuItems = MenuItems;
            foreach (var menuItem in menuItems)
            {
                menuItem.BadgeText = _badgeService.GetBadgeCountString(menuItem.NavigationKey);
            }
            RaisePropertyChanged(nameof(MenuItems));
        }

        /// <summary>
        /// Items the user may no longer open (access is evaluated now) are ignored.
        /// </summary>
        public void OpenMenuItem(INavigationMenuItem menuItem)
        {
            if (menuItem == null || !menuItem.CanAccess())
            {
                return;
            }

            var viewModel = _routeService.GetViewModel(menuItem.Route);
            viewModel.Workspace = Workspace;
            viewModel.OpenView(TransitionAnimation.Slide);
        }
    }
}
