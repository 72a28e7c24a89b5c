/*
 * Builds the app's navigation menus from a fixed list of items whose CanAccess delegates ask the
 * injected role, feature-access and feature-flag services at the time a menu is read. MenuItems
 * builds that list on its first read and keeps it in a field until ClearMenuItems sets the field
 * back to null. MainMenuItems picks one of two sets. Freemium users get four new items that are
 * always accessible. Other users get the first four accessible Default-group items from the cached
 * list, plus a More tab. SubMenuItems is what remains after removing the main items, kept only
 * when it is accessible and in the Default or More group.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Freemium.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;

namespace JalneTia;

/// <summary>
/// Builds the navigation menus; the full item list is built once and cached until ClearMenuItems is
/// called.
/// </summary>
public class MainNavigationService : IMainNavigationService
{
    /// <summary>
    /// These services are read only inside the CanAccess lambdas, so each permission check runs
    /// when a menu is enumerated, not when the item list is built.
    /// </summary>
    private readonly IFeatureAccessService _featureAccessService;
    private readonly IFeatureFlagService _featureFlagService;
    private readonly IFreemiumService _freemiumService;
    private readonly IRolePermissionService _rolePermissionService;

    /// <summary>
    /// Null means the list is not built yet or was cleared; the ??= in MenuItems fills it on the
    /// next read and then hands back the same instances on every later read.
    /// </summary>
    private IEnumerable<NavigationMenuItem>? _menuItems;
    public IEnumerable<NavigationMenuItem> MenuItems => _menuItems ??= CreateMenuItems();

    /// <summary>
    /// Recomputed on every read, so it follows freemium state and permission changes without
    /// clearing the cache.
    /// </summary>
    public IEnumerable<INavigationMenuItem> MainMenuItems => _freemiumService.IsFreemium 
        ? GetFreemiumMainMenuItems() 
        : GetDefaultMainMenuItems();

    /// <summary>
    /// Except works here because main items are taken from the cached MenuItems instances; freemium
    /// and More items are new objects and never match.
    /// </summary>
    public IEnumerable<INavigationMenuItem> SubMenuItems => MenuItems.Except(MainMenuItems).Where(mi =>
            mi.CanAccess()
            && mi.NavigationGroupKey is NavigationGroupKey.Default or NavigationGroupKey.More).ToList();

    /// <summary>
    /// Call after role, feature or freemium changes so the next read rebuilds the list.
    /// </summary>
    public void ClearMenuItems() => _menuItems = null;

    /// <summary>
    /// Only stores the services; no menu items exist until MenuItems is first read.
    /// </summary>
    public MainNavigationService(IFeatureAccessService featureAccessService,
        IFeatureFlagService featureFlagService,
        IFreemiumService freemiumService,
        IRolePermissionService rolePermissionService)
    {
        _featureAccessService = featureAccessService;
        _featureFlagService = featureFlagService;
        _freemiumService = freemiumService;
        _rolePermissionService = rolePermissionService;
    }
    
    private IEnumerable<NavigationMenuItem> GetDefaultMainMenuItems()
    {
        // Takes the first four accessible Default-group items in list order, then adds More as a
        // fifth tab.
        var defaultMainItems = MenuItems
            .Where(mi => mi.CanAccess() && mi.NavigationGroupKey == NavigationGroupKey.Default)
            .Take(4).ToList();
        
        // More is created fresh on every call, so repeated reads of MainMenuItems never return the
        // same More object twice.
        defaultMainItems.Add(CreateMoreMenuItem());

        // The result holds at most five items: up to four accessible Default items and then More.
        // If no Default item is accessible, the list holds only More.
        return defaultMainItems;
    }
    
    /// <summary>
    /// None of these items consults a service, and each call makes new instances. Because of that,
    /// none of them is one of the cached MenuItems objects.
    /// </summary>
    private IEnumerable<NavigationMenuItem> GetFreemiumMainMenuItems() =>
    [
        new NavigationMenuItem
        {
            // Dashboard and Connect here leave NavigationGroupKey unset, while the Settings and
            // promotional items set it to Default.
            NavigationKey = PageNavigationKey.Dashboard,
            CanAccess = () => true
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Connect,
            CanAccess = () => true
        },
        CreateMainSettingMenuItem(),
        CreateFreemiumTrialPromotionalMenuItem()
    ];

    /// <summary>
    /// Unlike the Settings entry in CreateMenuItems, which is in the More group, this one is built
    /// in the Default group and is used only by the freemium main menu.
    /// </summary>
    private NavigationMenuItem CreateMainSettingMenuItem() =>
        new()
        {
            NavigationKey = PageNavigationKey.Settings,
            NavigationGroupKey = NavigationGroupKey.Default,
            CanAccess = () => true
        };

    /// <summary>
    /// No entry in CreateMenuItems uses this key, so this tab can only appear through
    /// GetFreemiumMainMenuItems.
    /// </summary>
    private NavigationMenuItem CreateFreemiumTrialPromotionalMenuItem() => 
        new()
        {
            NavigationKey = PageNavigationKey.FreemiumTrialPromotional,
            NavigationGroupKey = NavigationGroupKey.Default,
            CanAccess = () => true
        };

    /// <summary>
    /// CanAccess always returns true here, so the More tab is appended whatever the user's
    /// permissions.
    /// </summary>
    private NavigationMenuItem CreateMoreMenuItem() =>
        new()
        {
            NavigationKey = PageNavigationKey.More,
            CanAccess = () => true
        };

    /// <summary>
    /// Items with no group key use the default value of NavigationGroupKey; list order decides
    /// which items become main tabs.
    /// </summary>
    private IEnumerable<NavigationMenuItem> CreateMenuItems() =>
    [
        new NavigationMenuItem
        {
            // Several entries share a check and so appear or vanish together for a given user.
            // Dashboard, Scheduler, Jobs and Map all use CanAccessJobs, and Customers and Sales
            // use the same three-way OR. The Sales-group entries below never reach SubMenuItems,
            // since it keeps only the Default and More groups.
            NavigationKey = PageNavigationKey.Dashboard,
            CanAccess = () => _rolePermissionService.CanAccessJobs()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Scheduler,
            CanAccess = () => _rolePermissionService.CanAccessJobs()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Customers,
            CanAccess = () => _featureAccessService.CanAccessEnquiries() ||
                              _rolePermissionService.CanAccessEstimates() ||
                              _rolePermissionService.CanAccessInvoices()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Suppliers,
            CanAccess = () => _rolePermissionService.CanAccessSettings()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Timesheets,
            CanAccess = () => _featureAccessService.CanAccessTimesheets()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Purchases,
            CanAccess = () => _featureAccessService.CanAccessCostsAndBills() ||
                              _featureAccessService.CanAccessPurchaseOrders()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Staff,
            CanAccess = () => _rolePermissionService.CanAccessSettings()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Connect,
            CanAccess = () => !_rolePermissionService.NoAccess() && _featureAccessService.IsConnectionsAvailable()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Sales,
            CanAccess = () => _featureAccessService.CanAccessEnquiries() ||
                              _rolePermissionService.CanAccessEstimates() ||
                              _rolePermissionService.CanAccessInvoices()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Enquiries,
            NavigationGroupKey = NavigationGroupKey.Sales,
            CanAccess = () => _featureAccessService.CanAccessEnquiries()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Quotes,
            NavigationGroupKey = NavigationGroupKey.Sales,
            CanAccess = () => _rolePermissionService.CanAccessEstimates()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Invoices,
            NavigationGroupKey = NavigationGroupKey.Sales,
            CanAccess = () => _rolePermissionService.CanAccessInvoices()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Jobs,
            NavigationGroupKey = NavigationGroupKey.Default,
            CanAccess = () => _rolePermissionService.CanAccessJobs()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Map,
            CanAccess = () => _rolePermissionService.CanAccessJobs()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Settings,
            NavigationGroupKey = NavigationGroupKey.More,
            CanAccess = () => true
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.Help,
            NavigationGroupKey = NavigationGroupKey.More,
            CanAccess = () => _featureFlagService.IsZendeskEnabled() ||
                              _featureFlagService.IsZendeskMessengerEnabled()
        },
        new NavigationMenuItem
        {
            NavigationKey = PageNavigationKey.ToDoList,
            CanAccess = () => _featureAccessService.CanAccessToDoList()
        }
    ];
}
