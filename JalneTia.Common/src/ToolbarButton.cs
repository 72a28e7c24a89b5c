namespace JalneTia;

/// <summary>
/// Small rounded text button of the navigation bars (Cancel, Save, Done). Colours, text and
/// command come from the page or from the ToolbarStyles styles.
/// </summary>
public class ToolbarButton : Button
{
    public ToolbarButton()
    {
        CornerRadius = 14;
        HeightRequest = 28;
        MinimumWidthRequest = 60;
        Padding = new Thickness(12, 0);
        FontSize = 14;
        VerticalOptions = LayoutOptions.Center;
    }
}
