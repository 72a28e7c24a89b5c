/*
 * Shows a 48-point circular Button above a small Label, both drawn from two bindable properties.
 * The constructor and each change of ButtonType or IsActive call UpdateButton. UpdateButton picks
 * one colour from IsActive, picks the icon glyph and caption from ButtonType, and hides the whole
 * view when ButtonType is None. A tap on the inner button is raised again as this view's Clicked
 * event.
 */
namespace JalneTia;

/// <summary>
/// A round icon button with a caption below it, as shown in the detail overview (email, call).
/// An inactive button is greyed out and cannot be tapped.
/// </summary>
public class ActionButton : ContentView
{
    /// <summary>
    /// ButtonType defaults to None, so a button whose type is never set stays hidden.
    /// </summary>
    public static readonly BindableProperty ButtonTypeProperty = BindableProperty.Create(nameof(ButtonType), typeof(ActionButtonType), typeof(ActionButton), ActionButtonType.None, propertyChanged: (b, o, n) => ((ActionButton)b).UpdateButton());
    public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(ActionButton), true, propertyChanged: (b, o, n) => ((ActionButton)b).UpdateButton());

    private readonly Button _button;
    private readonly Label _label;

    public event EventHandler Clicked;

    public ActionButton()
    {
        // CornerRadius 24 is half of the 48 width and height, which makes the button a circle;
        // change them together.
        _button = new Button { WidthRequest = 48, HeightRequest = 48, CornerRadius = 24, Padding = 0, HorizontalOptions = LayoutOptions.Center };
        // Handlers get this ActionButton as the sender, not the inner Button.
        _button.Clicked += (s, e) => Clicked?.Invoke(this, e);
        _label = new Label { FontSize = 12, HorizontalTextAlignment = TextAlignment.Center };
        Content = new VerticalStackLayout { Spacing = 4, Children = { _button, _label } };
        // Property-changed callbacks do not run for default values, so this first call is what
        // draws the initial state.
        UpdateButton();
    }

    public ActionButtonType ButtonType
    {
        get => (ActionButtonType)GetValue(ButtonTypeProperty);
        set => SetValue(ButtonTypeProperty, value);
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    private void UpdateButton()
    {
        var color = IsActive ? StyleHelper.Blueprint : StyleHelper.Aluminium;
        _button.IsEnabled = IsActive;
        // The background is the same colour as the glyph and caption at 15% opacity.
        _button.BackgroundColor = color.WithAlpha(0.15f);
        _button.ImageSource = new FontSource
        {
            GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
            GlyphColor = color,
            GlyphSize = 20d,
            Glyph = ButtonType switch { ActionButtonType.Call => "\uF095", ActionButtonType.Navigate => "\uF124", _ => "\uF0E0" }
        };
        _label.Text = ButtonType switch { ActionButtonType.Call => AppStrings.Phone, ActionButtonType.Navigate => AppStrings.NavigateTitle, _ => AppStrings.Email };
        // A None button still gets a glyph and caption set above; it is only hidden.
        IsVisible = ButtonType != ActionButtonType.None;
        _label.TextColor = color;
    }
}
