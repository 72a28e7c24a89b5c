using SkiaSharp.Views.Maui;

namespace JalneTia;

/// <summary>
/// A row showing a colour swatch after its title. ColorAsInt holds the colour as an int: in the
/// 0xAARRGGBB layout when IsColorProper is set, otherwise in the A,R,G,B byte layout of
/// StyleHelper.FromSKColorToColorInt.
/// </summary>
public class ListColorViewCell : ListTextViewCell
{
    public static readonly BindableProperty ColorAsIntProperty = BindableProperty.Create(nameof(ColorAsInt), typeof(int?), typeof(ListColorViewCell), null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ListColorViewCell)b).UpdateSwatch());
    public static readonly BindableProperty IsColorProperProperty = BindableProperty.Create(nameof(IsColorProper), typeof(bool), typeof(ListColorViewCell), false, propertyChanged: (b, o, n) => ((ListColorViewCell)b).UpdateSwatch());

    private readonly BoxView _swatch = new() { WidthRequest = 20, HeightRequest = 20, CornerRadius = 10 };

    public ListColorViewCell()
    {
        BadgeContainer = _swatch;
        UpdateSwatch();
    }

    public int? ColorAsInt
    {
        get => (int?)GetValue(ColorAsIntProperty);
        set => SetValue(ColorAsIntProperty, value);
    }

    public bool IsColorProper
    {
        get => (bool)GetValue(IsColorProperProperty);
        set => SetValue(IsColorProperProperty, value);
    }

    /// <summary>
    /// A disabled row ignores taps and shows its title in the disabled colour.
    /// </summary>
    public bool IsDisabled
    {
        get => !IsEnabled;
        set => IsEnabled = !value;
    }

    private void UpdateSwatch()
    {
        var color = IsColorProper ? StyleHelper.FromColorAsIntProperToSKColor(ColorAsInt) : StyleHelper.FromColorAsIntToSKColor(ColorAsInt);
        _swatch.Color = color.ToMauiColor();
    }
}
