/*
 * Keeps five child views stacked top to bottom: title, body host, bottom line, footer host and
 * validation label. Its bindable properties keep them in step through propertyChanged callbacks.
 * Focus is not a bindable property; the owning field calls OnFocus and OnUnfocus from its own
 * input's focus events, and UpdateTitle combines that private flag with HasValue. While the
 * validation message is non-empty it also takes over the bottom line's colour.
 */
namespace JalneTia.Common.Views.Common.Controls.Layouts;

/// <summary>
/// The frame of a material input field: a floating title over the body (the input itself), a
/// bottom line, an optional footer and the validation message. The title shows once the field is
/// focused or has a value; the bottom line is thicker while focused.
/// </summary>
public class MaterialEntryLayout : ContentView
{
    /// <summary>
    /// The callback moves the given view straight into _bodyHost, so the host shows whatever was
    /// set last; null leaves it empty.
    /// </summary>
    public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(nameof(BodyContent), typeof(View), typeof(MaterialEntryLayout), propertyChanged: (b, o, n) => ((MaterialEntryLayout)b)._bodyHost.Content = (View)n);
    public static readonly BindableProperty FooterContentProperty = BindableProperty.Create(nameof(FooterContent), typeof(View), typeof(MaterialEntryLayout), propertyChanged: (b, o, n) => ((MaterialEntryLayout)b)._footerHost.Content = (View)n);
    /// <summary>
    /// HasValue is fed by the owning field through a binding. Each change re-runs UpdateTitle, so
    /// the title can appear or disappear without any focus change.
    /// </summary>
    public static readonly BindableProperty HasValueProperty = BindableProperty.Create(nameof(HasValue), typeof(bool), typeof(MaterialEntryLayout), false, propertyChanged: (b, o, n) => ((MaterialEntryLayout)b).UpdateTitle());
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MaterialEntryLayout), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((MaterialEntryLayout)b)._titleLabel.TextColor = (Color)n);
    public static readonly BindableProperty BottomLineColorProperty = BindableProperty.Create(nameof(BottomLineColor), typeof(Color), typeof(MaterialEntryLayout), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((MaterialEntryLayout)b)._bottomLine.Color = (Color)n);
    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(MaterialEntryLayout), propertyChanged: (b, o, n) => ((MaterialEntryLayout)b)._titleLabel.Text = (string)n);
    /// <summary>
    /// Each change re-runs UpdateValidation, which drives the label text, its visibility and the
    /// bottom line colour together.
    /// </summary>
    public static readonly BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(MaterialEntryLayout), propertyChanged: (b, o, n) => ((MaterialEntryLayout)b).UpdateValidation());

    /// <summary>
    /// Starts hidden because a new field has neither focus nor a value; its text is pushed in from
    /// PlaceholderText.
    /// </summary>
    private readonly Label _titleLabel = new() { FontSize = 12, IsVisible = false };
    private readonly ContentView _bodyHost = new();
    /// <summary>
    /// A height of 1 is the unfocused thickness; OnFocus raises it to 2 and OnUnfocus sets it back
    /// to 1.
    /// </summary>
    private readonly BoxView _bottomLine = new() { HeightRequest = 1, Color = StyleHelper.TextColor };
    private readonly ContentView _footerHost = new();
    private readonly Label _validationLabel = new() { FontSize = 12, TextColor = Colors.Red, IsVisible = false };
    /// <summary>
    /// Only OnFocus and OnUnfocus change this flag. If the owner never calls them, title visibility
    /// follows HasValue alone.
    /// </summary>
    private bool _isFocused;

    public MaterialEntryLayout()
    {
        // The order of Children is the on-screen order, so the title sits above the body and the
        // validation label is last.
        Content = new VerticalStackLayout { Children = { _titleLabel, _bodyHost, _bottomLine, _footerHost, _validationLabel } };
    }

    public View BodyContent
    {
        get => (View)GetValue(BodyContentProperty);
        set => SetValue(BodyContentProperty, value);
    }

    public View FooterContent
    {
        get => (View)GetValue(FooterContentProperty);
        set => SetValue(FooterContentProperty, value);
    }

    public bool HasValue
    {
        get => (bool)GetValue(HasValueProperty);
        set => SetValue(HasValueProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public Color BottomLineColor
    {
        get => (Color)GetValue(BottomLineColorProperty);
        set => SetValue(BottomLineColorProperty, value);
    }

    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    public void OnFocus()
    {
        _isFocused = true;
        _bottomLine.HeightRequest = 2;
        UpdateTitle();
    }

    public void OnUnfocus()
    {
        _isFocused = false;
        _bottomLine.HeightRequest = 1;
        UpdateTitle();
    }

    private void UpdateTitle()
    {
        // For example: focused and empty shows the title, unfocused with a value shows it, and
        // unfocused and empty hides it.
        _titleLabel.IsVisible = _isFocused || HasValue;
    }

    private void UpdateValidation()
    {
        _validationLabel.Text = ValidationText;
        _validationLabel.IsVisible = !string.IsNullOrEmpty(ValidationText);
        // Red overrides the bound colour while a message shows. Setting the message to null or ""
        // hides the label and puts BottomLineColor back.
        _bottomLine.Color = _validationLabel.IsVisible ? Colors.Red : BottomLineColor;
    }
}
