/*
 * Carries a title, a page navigation key and an optional action.
 */
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

public class NavigationData
{
    public string? Title { get; set; }
    public PageNavigationKey NavigationKey { get; set; }
    public Action? OnNavigate { get; set; }
}
