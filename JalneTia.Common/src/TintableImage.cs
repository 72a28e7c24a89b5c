namespace JalneTia;

/// <summary>
/// An image drawn in one colour: the platform handler paints every visible pixel in TintColor.
/// Transparent leaves the image as it is.
/// </summary>
public class TintableImage : Image
{
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintableImage), Colors.Transparent);

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}
