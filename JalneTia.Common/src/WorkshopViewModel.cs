/*
 * Backs the main workshop page: it exposes the main menu items and keeps their badge text in step
 * with the badge service. The constructor subscribes to badge update messages and dispose
 * unsubscribes, so the subscription lasts as long as this instance. Each message, or a call to
 * RefreshBadgesState, rewrites the badge of every menu item from its navigation key.
 */
using System.Linq;
using Mellatra.Core.Application.Badges.Messages;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;

namespace JalneTia;

public class WorkshopViewModel : ViewModel
{
    private readonly IMainNavigationService _mainNavigationService;
    private readonly IMessagingService _messagingService;
    private readonly Mellatra.Core.Application.Badges.Interfaces.IBadgeService _badgeService;


    #region binding properties

    /// <summary>
    /// MainViewModel sets this for brand-new users to pick the first page; otherwise it stays null.
    /// </summary>
    public PageNavigationKey? InitialNavigationKey { get; set; }

    #endregion

    #region constructors

    public WorkshopViewModel(IMainNavigationService mainNavigationService, IMessagingService messagingService, Mellatra.Core.Application.Badges.Interfaces.IBadgeService badgeService)
    {
        _mainNavigationService = mainNavigationService;
        _messagingService = messagingService;
        _badgeService = badgeService;
        SetupListeners();
    }

    protected override void OnDispose()
    {
        base.OnDispose();

        TearDownListeners();
    }

    #endregion

    #region methods

    public INavigationMenuItem[] GetMenuItems()
    {
        // ToArray copies the items, so the badge loop runs over a snapshot.
        return _mainNavigationService.MainMenuItems.ToArray();
    }

    private void SetupListeners()
    {
        // The message content is ignored, and any badge update refreshes all items.
        _messagingService.Subscribe<BadgeUpdateMessage>(this, _ =>
        {
            OnBadgeUpdated();
        });
    }

    private void TearDownListeners()
    {
        _messagingService.Unsubscribe<BadgeUpdateMessage>(this);
    }

    public void RefreshBadgesState()
    {
        OnBadgeUpdated();
    }

    private void OnBadgeUpdated()
    {
        foreach (var menuItem in GetMenuItems())
        {
            menuItem.BadgeText = _badgeService.GetBadgeCountString(menuItem.NavigationKey);
        }
    }

    public void ClearMenuItems()
    {
        _mainNavigationService.ClearMenuItems();
    }

    protected override bool ShouldSendScreenData() => false;

    /// <summary>
    /// The page stands in JalneTia.Common.Pages.Main, where the lookup by name does not reach.
    /// </summary>
    protected override IView CreateView() => new Common.Pages.Main.WorkshopView(this);

    #endregion
}
