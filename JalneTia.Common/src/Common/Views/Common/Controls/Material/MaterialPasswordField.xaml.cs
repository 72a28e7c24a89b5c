/*
 * Wraps an entry in a labelled material container to make a password input with a visibility
 * toggle, exposing its text, keyboard, return key and masking as bindable properties, with an
 * optional strength bar. The constructor builds the XAML tree and then wires three entry events
 * (focus, text, completion) to private handlers, which Dispose removes again. Text changes are
 * forwarded through EntryTextChanged and, when ShowStrengthBar is set, scored into the bar's
 * progress and colour. The toggle button flips IsPassword and rebuilds the icon in the current
 * text colour, which OnTextColorChanged also does whenever that colour changes.
 */
using JalneTia.Common.Views.Common.Controls.Layouts;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;

namespace JalneTia.Common.Views.Common.Controls.Material;

public partial class MaterialPasswordField : MaterialEntryFieldContainer, IDisposable, ITextFieldElement
{
    /// <summary>
    /// Raised with this control as sender and the entry's original arguments, before any
    /// strength-bar update.
    /// </summary>
    public event EventHandler<TextChangedEventArgs>? EntryTextChanged;
    /// <summary>
    /// Raised when the entry reports completion; the event arguments passed are null.
    /// </summary>
    public event EventHandler<EventArgs>? Completed;

    /// <summary>Gets or sets string value of the password field.</summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        propertyName: nameof(Text),
        returnType: typeof(string),
        declaringType: typeof(MaterialPasswordField),
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay);

    /// <summary>Gets or sets Keyboard for the input field.</summary>
    public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
        propertyName: nameof(Keyboard),
        returnType: typeof(Keyboard),
        declaringType: typeof(MaterialPasswordField),
        defaultValue: Keyboard.Plain);

    /// <summary>Gets or sets device's return key type for the input field.</summary>
    public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
        propertyName: nameof(ReturnType),
        returnType: typeof(ReturnType),
        declaringType: typeof(MaterialPasswordField),
        defaultValue: ReturnType.Done);

    /// <summary>Gets or sets if input should be toggled as password.</summary>
    public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(
        propertyName: nameof(IsPassword),
        returnType: typeof(bool),
        declaringType: typeof(MaterialPasswordField),
        defaultValue: true);

    /// <summary>Gets or sets password toggle travel image value.</summary>
    public static readonly BindableProperty ShowPasswordButtonImageSourceProperty = BindableProperty.Create(
        propertyName: nameof(ShowPasswordButtonImageSource),
        returnType: typeof(ImageSource),
        declaringType: typeof(MaterialPasswordField),
        defaultValue: GetPasswordToggleImageSource(showPassword: true));

    /// <summary>Gets or sets password toggle travel image value.</summary>
    public static readonly BindableProperty HidePasswordButtonImageSourceProperty = BindableProperty.Create(
        propertyName: nameof(HidePasswordButtonImageSource),
        returnType: typeof(ImageSource),
        declaringType: typeof(MaterialPasswordField),
        defaultValue: GetPasswordToggleImageSource(showPassword: false));

    /// <summary>If the password strength bar should be shown. Default is false.</summary>
    public static readonly BindableProperty ShowStrengthBarProperty = BindableProperty.Create(
        propertyName: nameof(ShowStrengthBar),
        returnType: typeof(bool),
        declaringType: typeof(MaterialPasswordField),
        defaultValue: false);

    /// <summary>Gets or sets string value of the password field.</summary>
    public string? Text
    {
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>Gets or sets Keyboard for the input field.</summary>
    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    /// <summary>Gets or sets device's return key type for the input field.</summary>
    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    /// <summary>Gets or sets if input should be toggled as password.</summary>
    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    /// <summary>Gets or sets password toggle travel image value.</summary>
    public ImageSource ShowPasswordButtonImageSource
    {
        get => (ImageSource)GetValue(ShowPasswordButtonImageSourceProperty);
        set => SetValue(ShowPasswordButtonImageSourceProperty, value);
    }

    /// <summary>Gets or sets password toggle travel image value.</summary>
    public ImageSource HidePasswordButtonImageSource
    {
        get => (ImageSource)GetValue(HidePasswordButtonImageSourceProperty);
        set => SetValue(HidePasswordButtonImageSourceProperty, value);
    }

    /// <summary>If the password strength bar should be shown. Default is false.</summary>
    public bool ShowStrengthBar
    {
        get => (bool)GetValue(ShowStrengthBarProperty);
        set => SetValue(ShowStrengthBarProperty, value);
    }

    /// <summary>
    /// Constructed with 8; it turns the current text into the progress value shown by the strength
    /// bar.
    /// </summary>
    private readonly PasswordStrengthProgressCalculator _progressCalculator = new PasswordStrengthProgressCalculator(8);

    public MaterialPasswordField()
    {
        InitializeComponent();
        // Runs after InitializeComponent because EntryField is created there; subscribing earlier
        // would dereference a field that is not yet set.
        AttachListeners();
    }

    public void Dispose()
    {
        // Removes the same three handlers the constructor added; calling it twice does no harm,
        // since removing a handler that is not subscribed leaves the event unchanged.
        DetachListeners();
    }

    public void ClearFocus()
    {
        EntryField?.Unfocus();
    }

    public void GetFocus(object sender, EventArgs eventArgs)
    {
        EntryField?.Focus();
    }

    public void OnComplete(object? sender, EventArgs eventArgs)
    {
        Completed?.Invoke(this, null);
    }

    public void EntryFieldFocusChangedHandler(object? sender, FocusEventArgs e)
    {
        // The layout and placeholder updates are posted to the main thread, so they run
        // asynchronously after this handler returns, whichever thread raised it.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            if (e.IsFocused)
            {
                EntryLayout.OnFocus();
                // While focused the placeholder is cleared; on losing focus PlaceholderText is put
                // back.
                EntryField!.Placeholder = null;
            }
            else
            {
                EntryLayout.OnUnfocus();
                EntryField!.Placeholder = PlaceholderText;
            }
        });
    }

    private void EntryFieldTextChanged(object? sender, TextChangedEventArgs e)
    {
        EntryTextChanged?.Invoke(this, e);
        // Without the bar the event is still forwarded, but no strength score is computed.
        if (!ShowStrengthBar) return;
        var progress = _progressCalculator.GetPasswordProgress(e.NewTextValue);
        PasswordStrengthBar.Progress = progress;
        // Progress below 0.5 picks the weak colour; for example 0.4 is weak, while exactly 0.5
        // already counts as strong.
        PasswordStrengthBar.ProgressColor = progress < 0.5 ? StyleHelper.PasswordProgressBarWeakColor : StyleHelper.PasswordProgressBarStrongColor;
    }

    private void AttachListeners()
    {
        EntryField.FocusChanged += EntryFieldFocusChangedHandler;
        EntryField.TextChanged += EntryFieldTextChanged;
        EntryField.Completed += OnComplete;
    }

    private void DetachListeners()
    {
        EntryField.FocusChanged -= EntryFieldFocusChangedHandler;
        EntryField.TextChanged -= EntryFieldTextChanged;
        EntryField.Completed -= OnComplete;
    }

    private void OnPasswordToggleClicked(object sender, EventArgs e)
    {
        // The caret position is read before the mask changes and written back afterwards, keeping
        // the caret where it was across the toggle.
        var cursorPosition = EntryField.CursorPosition;
        IsPassword = !IsPassword;
        // Only the show-button image is rebuilt, tinted with the current TextColor;
        // HidePasswordButtonImageSource is left as it is.
        ShowPasswordButtonImageSource = GetPasswordToggleImageSource(IsPassword, TextColor);
        EntryField.CursorPosition = cursorPosition;
    }

    /// <summary>
    /// Builds a new 20-unit glyph from the solid icon font; the flag picks one of two glyphs, and a
    /// null color falls back to the shared style text colour.
    /// </summary>
    private static FontSource GetPasswordToggleImageSource(bool showPassword, Color? color = null)
    {
        return new()
        {
            GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
            GlyphColor = color ?? StyleHelper.TextColor,
            GlyphSize = 20d,
            Glyph = showPassword ? "\uF06E" : "\uF070"
        };
    }

    protected override void OnTextColorChanged(object oldValue, object newValue)
    {
        base.OnTextColorChanged(oldValue, newValue);
        // Keeps the toggle icon tinted to match the new text colour, using the current masking
        // state to pick its glyph.
        ShowPasswordButtonImageSource = GetPasswordToggleImageSource(IsPassword, TextColor);
    }
}
