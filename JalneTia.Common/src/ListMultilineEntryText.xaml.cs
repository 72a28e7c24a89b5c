/*
 * A list cell that shows a title and a multiline editable value, and swaps the editor for a
 * read-only label while the cell is disabled. Each bindable property pushes its new value into a
 * named child view through a static or overridden change callback. The constructor subscribes to
 * the entry field's text, completion and focus events and re-raises them to consumers; Dispose
 * removes those subscriptions. An edit icon appears as a hint when the value is empty and the
 * field is unfocused, and is hidden while disabled.
 */
using JalneTia;
using System.Text.RegularExpressions;

namespace JalneTia;

public partial class ListMultilineEntryText : BaseListItem, IValidateView
{
    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(ListMultilineEntryText), default(string), Microsoft.Maui.Controls.BindingMode.TwoWay);

    /// <summary>
    /// Defaults to true; the callback enables or disables the entry and restyles the cell in the
    /// way HighlightDisabledView selects.
    /// </summary>
    public static readonly BindableProperty IsCellEnabledProperty = BindableProperty.Create(nameof(IsCellEnabled), typeof(bool), typeof(ListMultilineEntryText), true, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: IsCellEnabledPropertyChanged);

    /// <summary>
    /// Chooses how a disabled cell looks: a grey background when true, or dimmed title and entry
    /// text on a white background when false.
    /// </summary>
    public static readonly BindableProperty HighlightDisabledViewProperty = BindableProperty.Create(nameof(HighlightDisabledView), typeof(bool), typeof(ListMultilineEntryText), true, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: OnHighlightDisabledViewPropertyChanged);

    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public bool IsCellEnabled
    {
        get => (bool)GetValue(IsCellEnabledProperty);
        set => SetValue(IsCellEnabledProperty, value);
    }

    public bool HighlightDisabledView
    {
        get => (bool)GetValue(HighlightDisabledViewProperty);
        set => SetValue(HighlightDisabledViewProperty, value);
    }

    public event EventHandler<TextChangedEventArgs> EntryTextChanged;

    public event EventHandler<EventArgs> Completed;

    public event EventHandler<FocusEventArgs> FocusChanged;

    /// <summary>
    /// Defaults to Keyboard.Text; changes are copied onto EntryField.Keyboard.
    /// </summary>
    public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(Editor), Keyboard.Text, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: KeyboardTypeChanged);
    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    /// <summary>
    /// The text is handed to ErrorBox, which owns how validation messages are shown.
    /// </summary>
    static BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(ListMultilineEntryText), default(string), Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: ValidationTextPropertyChanged);
    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    public ListMultilineEntryText()
    {
        InitializeComponent();

        // Bindings declared on the entry field resolve against this cell's own properties.
        EntryField.BindingContext = this;

        BackgroundColor = StyleHelper.White;

        // The icon is shown at construction whatever the value; later refreshes decide whether it
        // stays.
        ShowHintIcon();

        // Must run after InitializeComponent, because EntryField exists only once the XAML is
        // loaded.
        AttachListeners();
    }

    /// <summary>
    /// Removes the three handlers added in the constructor, so the entry field no longer calls into
    /// this cell.
    /// </summary>
    public void Dispose()
    {
        DetachListeners();
    }

    public void GetFocus()
    {
        EntryField?.Focus();
    }

    /// <summary>
    /// Set the foreground text color for the underlying field
    /// </summary>
    /// <param name="textColor"></param>
    public void SetTextColor(Color textColor)
    {
        EntryField.TextColor = textColor;
    }

    public void OnComplete(object sender, EventArgs eventArgs)
    {
        // Sender is the cell, not the entry, and the original event args are replaced with null.
        Completed?.Invoke(this, null);
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        base.OnCellTapped(sender, e);
        
        // The base handler always runs first; focus moves only when the cell is enabled and the
        // field exists.
        if (IsDisabled || EntryField == null)
        {
            return;
        }

        EntryField.Focus();
    }

    void AttachListeners()
    {
        EntryField.TextChanged += EntryFieldTextChanged;
        EntryField.Completed += OnComplete;
        EntryField.FocusChanged += OnFocusChanged;
    }

    void DetachListeners()
    {
        EntryField.TextChanged -= EntryFieldTextChanged;
        EntryField.Completed -= OnComplete;
        EntryField.FocusChanged -= OnFocusChanged;
    }

    public void EntryFieldTextChanged(object sender, TextChangedEventArgs e)
    {
        // With a numeric keyboard, DetailText is rewritten by the regex before subscribers are
        // notified, while the forwarded args still carry the entry's own old and new text.
        if (Keyboard == Keyboard.Numeric && DetailText != null)
        {
            Regex regex = new Regex(@"/^(\d+(?:[\.\,]\d{2})?)$/");
            DetailText = regex.Replace(DetailText, "");
        }

        EntryTextChanged?.Invoke(this, e);
    }

    public void OnFocusChanged(object sender, FocusEventArgs e)
    {
        // Unlike Completed, the original sender, the entry field, is passed through.
        FocusChanged?.Invoke(sender, e);
        RefreshHintIcon();
    }

    void RefreshHintIcon()
    {
        // Example: DetailText "" and the field unfocused gives true; any text, or focus, gives
        // false. A null field makes the comparison false, so no icon appears.
        bool showIcon = string.IsNullOrEmpty(DetailText) && EntryField?.IsFocused == false;

        // Hidden first, so after the call the icon is visible only when showIcon is true.
        AccessoryView.IsVisible = false;

        if (showIcon)
        {
            ShowHintIcon();
        }
    }

    void ShowHintIcon()
    {
        AccessoryView.Source = (FileImageSource)ImageSourceHelper.EditIcon;
        AccessoryView.IsVisible = true;
    }

    static void IsCellEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;
        var isEnabled = (bool)newValue;

        cell.EntryField.IsEnabled = isEnabled;
        if (cell.HighlightDisabledView)
        {
            // Only the background signals the disabled state here; text colors are left as they
            // are.
            cell.BackgroundColor = isEnabled ? StyleHelper.White : StyleHelper.Aluminium;;
        }
        else
        {
            cell.TitleSpan.TextColor = isEnabled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor;
            // The entry text follows the title color, so both dim together.
            cell.EntryField.TextColor = cell.TitleSpan.TextColor;
        }
    }

    static void OnHighlightDisabledViewPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;
        var highlightDisabledView = (bool)newValue;
        var isCellEnabled = cell.IsCellEnabled;

        if (highlightDisabledView)
        {
            // Switching to highlight mode does not reset the dimmed text colors set in the other
            // mode.
            cell.BackgroundColor = isCellEnabled ? StyleHelper.White : StyleHelper.Aluminium;;
        }
        else
        {
            // The background is reset to white so a grey left from highlight mode does not linger.
            cell.BackgroundColor = StyleHelper.White;
            cell.TitleSpan.TextColor = isCellEnabled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor;
            cell.EntryField.TextColor = cell.TitleSpan.TextColor;
        }
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;
        string titleText = (string)newValue;

        cell.TitleSpan.Text = titleText;
    }

    protected override void OnDetailTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;
        string detailText = (string)newValue;

        // The value goes to both the editor and the read-only label, so whichever one Reload makes
        // visible shows it.
        cell.EntryField.Text = detailText;
        cell.ValueTextLabel.Text = detailText;

        RefreshHintIcon();
    }

    protected override void OnDetailTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;
        var detailTextColor = (Color)newValue;

        cell.EntryField.TextColor = detailTextColor;
    }

    static void ValidationTextPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;

        cell.ErrorBox.ValidationText = (string)newValue;
    }

    static void KeyboardTypeChanged(BindableObject bindable, object value, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;

        cell.EntryField.Keyboard = (Keyboard)newValue;
    }

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;

        // The asterisk depends on both IsRequired and IsDisabled, so the full layout is
        // recomputed.
        cell.Reload();
    }

    protected override void OnDisabledStateChanged(BindableObject bindable, object value, object newValue)
    {
        var cell = (ListMultilineEntryText)bindable;

        // Toggling the disabled state switches which of the two value views is shown.
        cell.Reload();
    }

    void Reload()
    {
        ValueTextLabel.IsVisible = IsDisabled;
        TitleSpan.TextColor = IsDisabled ? DisabledTextColor : TitleTextColor;
        // Example: disabled with an empty field shows "-"; disabled with "abc" shows "abc".
        ValueTextLabel.Text = IsDisabled && string.IsNullOrEmpty(EntryField.Text) ? "-" : EntryField.Text;
        EntryField.IsVisible = !IsDisabled;
        EntryField.IsEnabled = !IsDisabled;
        // The required marker is shown only on an enabled, required cell.
        RequiredField.Text = !IsDisabled && IsRequired ? "*" : string.Empty;

        if (IsDisabled)
        {
            // A disabled cell never shows the edit hint; an enabled one re-evaluates it from the
            // value and focus.
            AccessoryView.IsVisible = false;
        }
        else
        {
            RefreshHintIcon();
        }
    }
}
