using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;

namespace JalneTia.Common.Pages.Common.Controls.TabbedPage;

/// <summary>
/// All settings here apply only on Android. Other platforms keep their default tab behaviour.
/// </summary>
public class BadgedTabbedPage : Microsoft.Maui.Controls.TabbedPage
{
    public BadgedTabbedPage()
    {
        // Place the tab bar at the bottom on Android.
        On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().SetToolbarPlacement(Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
        // Disables scrolling when switching tabs on an android device
        On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().DisableSmoothScroll();

        // With swipe paging off, Android tabs change only through the tab bar.
        On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().DisableSwipePaging();
    }
}
