/*
 * Keeps per-page badge counts and broadcasts the whole dictionary after every change. A count
 * below 1 removes the page's entry, so stored values are always positive. Reads for More and Sales
 * are aggregated rather than stored: Sales sums Quotes, PublicQuotes and Invoices, and More sums
 * the badges of the main navigation's sub-menu items.
 */
using Mellatra.Core.Application.Badges.Interfaces;
using Mellatra.Core.Application.Badges.Messages;
using Mellatra.Core.Application.Messaging;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Navigation;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;

namespace Mellatra.Core.Application.Badges;

public class BadgeService : IBadgeService
{
    private IMessagingService _messagingService;
    private IMainNavigationService _mainNavigationService;

    public BadgeService(IMessagingService messagingService, IMainNavigationService mainNavigationService)
    {
        _messagingService = messagingService;
        _mainNavigationService = mainNavigationService;
        Badges = new Dictionary<PageNavigationKey, int>();
    }
    
    public Dictionary<PageNavigationKey, int> Badges { get; }
    
    /// <summary>
    /// Zero or negative counts clear the entry instead of storing it, and a message is sent in both
    /// cases.
    /// </summary>
    public void SetBadgeCount(PageNavigationKey navigationKey, int count)
    {
        if(count < 1)
        {
            ClearBadge(navigationKey);
        }
        else
        {
            Badges[navigationKey] = count;
        }
        
        // The message holds a reference to the live dictionary, not a copy, so receivers observe
        // later updates through it too.
        _messagingService.Send(new BadgeUpdateMessage(){ Badges = Badges }); 
    }

    public int GetBadgeCount(PageNavigationKey navigationKey)
    {
        // More and Sales are always computed. For example, Quotes 2 and Invoices 3 give Sales 5,
        // even if something was stored under Sales itself.
        return navigationKey switch
        {
            PageNavigationKey.More => GetMoreBadgeCount(),
            PageNavigationKey.Sales => GetSalesBadgeCount(),
            _ => Badges.GetValueOrDefault(navigationKey)
        };
    }

    public string GetBadgeCountString(PageNavigationKey navigationKey)
    {
        return Helpers.BadgeHelper.GetBadgeString(GetBadgeCount(navigationKey));    
    }

    private int GetMoreBadgeCount()
    {
        var totalBadgeCount = 0;

        foreach (var menuItem in _mainNavigationService.SubMenuItems)
        {
            // A Sales sub-menu item contributes the aggregated sales count. The next line then
            // also adds any count stored directly under Sales.
            if (menuItem.NavigationKey is PageNavigationKey.Sales)
            {
                totalBadgeCount += GetSalesBadgeCount();
            }
            // Keys are unique, so this adds the item's stored count, or 0 when it has none.
            totalBadgeCount += Badges.Where(b => b.Key == menuItem.NavigationKey).Sum(b => b.Value);
        }

        return totalBadgeCount;
    }

    private int GetSalesBadgeCount()
    {
        return Badges.Where(b =>
            b.Key
                is PageNavigationKey.Quotes
                or PageNavigationKey.PublicQuotes
                or PageNavigationKey.Invoices).Sum(b => b.Value);
    }

    private void ClearBadge(PageNavigationKey navigationKey)
    {
        Badges.Remove(navigationKey);
    }
}
