/*
 * Describes one navigation menu entry, its badge and access check.
 */
using Microsoft.Maui.Platform;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace Mellatra.Core.Application.Navigation.Interfaces;

public interface INavigationMenuItem
{
    PageNavigationKey NavigationKey { get; set; }
    NavigationGroupKey NavigationGroupKey { get; set; }
    string IconGlyph { get; }
    string Label { get; }
    string Route { get; }
    string? BadgeText { get; set; }
    bool ShowBadge { get; }
    
    /// <summary>
    /// Settable delegate, so access is decided each time it is invoked.
    /// </summary>
    Func<bool> CanAccess { get; set; }
}
