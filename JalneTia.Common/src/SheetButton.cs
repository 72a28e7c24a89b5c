namespace JalneTia;

/// <summary>
/// Button of the graphical action sheet; ForegroundColor colours its caption (the sheet's
/// style switches it between the enabled and disabled colours).
/// </summary>
public class SheetButton : Button
{
    public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(SheetButton), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((SheetButton)b).TextColor = (Color)n);

    public Color ForegroundColor
    {
        get => (Color)GetValue(ForegroundColorProperty);
        set => SetValue(ForegroundColorProperty, value);
    }
}
