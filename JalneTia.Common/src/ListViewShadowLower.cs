namespace JalneTia;

/// <summary>
/// Shadow strip laid along the bottom of a list, above the buttons under it: clear at the top,
/// darkening towards the bottom edge.
/// </summary>
public class ListViewShadowLower : BoxView
{
    public ListViewShadowLower()
    {
        Color = Colors.Transparent;
        InputTransparent = true;
        Background = new LinearGradientBrush(
            new GradientStopCollection { new GradientStop(Colors.Transparent, 0f), new GradientStop(Color.FromRgba(0, 0, 0, 0x33), 1f) },
            new Point(0, 0),
            new Point(0, 1));
    }
}
