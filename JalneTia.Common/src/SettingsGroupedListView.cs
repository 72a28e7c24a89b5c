/*
 * A grouped settings list. It recycles cells, uses full-width separators on iOS, allows rows of
 * different heights, and shows each group header as a padded label bound to the group's Title. On
 * Android the header background uses the separator color; on other platforms it is transparent.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Markup.LeftToRight;
using Microsoft.Maui.Devices;
using iOSSpecific = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace JalneTia;

public class SettingsGroupedListView : ListView
{
    public SettingsGroupedListView()
        : base(ListViewCachingStrategy.RecycleElement)
    {
        iOSSpecific.ListView.SetSeparatorStyle(this, iOSSpecific.SeparatorStyle.FullWidth);

        IsGroupingEnabled = true;
        SeparatorColor = StyleHelper.Aluminium;
        BackgroundColor = StyleHelper.White;
        HasUnevenRows = true;

        GroupHeaderTemplate = new DataTemplate(() => new ViewCell
        {
            BindingContext = GroupDisplayBinding,
            View = new Label()
                   .BackgroundColor(Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android ? StyleHelper.Aluminium : Colors.Transparent)
                   .FillHorizontal()
                   .CenterVertical()
                   .TextColor(StyleHelper.DuctTape)
                   .TextStart()
                   .FontSize(14)
                   .Padding(12, 10)
                   .Bind(
                       Label.TextProperty,
                       nameof(ListGroup.Title)),
        });
    }
}
