using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;

namespace JalneTia;

/// <summary>
/// One entry of the main navigation; its route, label and icon follow from its navigation key.
/// </summary>
public class NavigationMenuItem : ObservableObject, INavigationMenuItem
{
    private string? _badgeText;

    public PageNavigationKey NavigationKey { get; set; }
    public NavigationGroupKey NavigationGroupKey { get; set; }
    public Func<bool> CanAccess { get; set; } = () => true;

    /// <summary>
    /// The route RouteService opens for this item, e.g. "/jobs".
    /// </summary>
    public string Route => "/" + NavigationKey.ToString().ToLowerInvariant();

    public string Label => AppStrings.ResourceManager.GetString(NavigationKey.ToString(), AppStrings.Culture) ?? NavigationKey.ToString();

    /// <summary>
    /// Font Awesome glyph for the tab icon.
    /// </summary>
    public string IconGlyph => NavigationKey.ToString() switch
    {
        "Dashboard" => "\uf3fd",
        "Scheduler" => "\uf133",
        "Customers" => "\uf0c0",
        "Suppliers" => "\uf0d1",
        "Timesheets" => "\uf017",
        "Jobs" => "\uf0b1",
        "Quotes" or "Estimates" => "\uf15c",
        "Invoices" => "\uf571",
        "Purchases" => "\uf07a",
        "Map" => "\uf279",
        "Enquiries" => "\uf01c",
        "ToDoList" => "\uf14a",
        "Settings" => "\uf013",
        "Connect" => "\uf0c1",
        "Sales" => "\uf201",
        "Help" => "\uf059",
        "More" => "\uf141",
        _ => "\uf005"
    };

    public string? BadgeText
    {
        get => _badgeText;
        set
        {
            if (SetProperty(ref _badgeText, value))
            {
                RaisePropertyChanged(nameof(ShowBadge));
            }
        }
    }

    public bool ShowBadge => !string.IsNullOrEmpty(BadgeText);
}
