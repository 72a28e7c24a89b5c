/*
 * A list cell wraps an editable entry field. It mirrors DetailText into both that field and a
 * read-only label, and shows one or the other depending on the disabled state. Most bindable
 * properties forward their new value to the inner entry field or error box through a
 * propertyChanged callback. Text-changed, completed and focus events from the entry are raised
 * again as the cell's own events. Completing with ReturnType.Next passes focus along the Next
 * chain. Reload recomputes visibility, colours, the required marker and the hint icon, and it runs
 * after focus, detail text, required and disabled changes.
 */
#nullable disable
using System;
using System.Text.RegularExpressions;

namespace JalneTia;

public partial class ListEntryText : BaseListItem, IValidateView
{
    /// <summary>
    /// Gives code in the same assembly direct access to the inner entry, beyond the properties the
    /// cell forwards.
    /// </summary>
    internal BorderlessEntry EntryComponent => EntryField;

    public event EventHandler<TextChangedEventArgs> EntryTextChanged;

    /// <summary>
    /// Links cells into a chain. When this cell completes with ReturnType.Next, focus or completion
    /// moves on to this cell.
    /// </summary>
    public ListEntryText Next { get; set; }

    public event EventHandler<EventArgs> Completed;

    public event EventHandler<FocusEventArgs> FocusChanged;

    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
        nameof(PlaceholderText),
        typeof(string),
        typeof(ListEntryText),
        default);

    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    /// <summary>
    /// Defaults to true. The callback sets the entry's enabled state and the cell background
    /// together.
    /// </summary>
    public static readonly BindableProperty IsCellEnabledProperty = BindableProperty.Create(
        nameof(IsCellEnabled),
        typeof(bool),
        typeof(ListEntryText),
        true,
        propertyChanged: IsCellEnabledPropertyChanged);

    public bool IsCellEnabled
    {
        get => (bool)GetValue(IsCellEnabledProperty);
        set => SetValue(IsCellEnabledProperty, value);
    }

    /// <summary>
    /// Defaults to Keyboard.Text. Besides being copied to the entry, a Numeric value also turns on
    /// the regex pass in EntryFieldTextChanged.
    /// </summary>
    public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
        nameof(Keyboard),
        typeof(Keyboard),
        typeof(ListEntryText),
        Keyboard.Text,
        propertyChanged: KeyboardTypeChanged);

    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    /// <summary>
    /// Defaults to Done, so completing the entry moves focus only when a cell is explicitly set to
    /// Next.
    /// </summary>
    public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
        nameof(ReturnType),
        typeof(ReturnType),
        typeof(ListEntryText),
        ReturnType.Done,
        propertyChanged: ReturnTypeChanged);

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    private static BindableProperty ValidationTextProperty = BindableProperty.Create(
        nameof(ValidationText),
        typeof(string),
        typeof(ListEntryText),
        null,
        propertyChanged: ValidationTextPropertyChanged);

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    private static BindableProperty IsPasswordProperty = BindableProperty.Create(
        nameof(IsPassword),
        typeof(bool),
        typeof(ListEntryText),
        null,
        propertyChanged: (bindable, value, newValue) => ((ListEntryText)bindable).EntryField.IsPassword = (bool)newValue);

    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    private static BindableProperty TextTransformProperty = BindableProperty.Create(
        nameof(TextTransform),
        typeof(TextTransform),
        typeof(ListEntryText),
        null,
        propertyChanged: (bindable, value, newValue) => ((ListEntryText)bindable).EntryField.TextTransform = (TextTransform)newValue);

    public TextTransform TextTransform
    {
        get => (TextTransform)GetValue(TextTransformProperty);
        set => SetValue(TextTransformProperty, value);
    }

    public ListEntryText()
    {
        InitializeComponent();
        // Makes bindings declared on the inner entry resolve against this cell's properties.
        EntryField.BindingContext = this;

        BackgroundColor = StyleHelper.White;
        // Shows the edit icon before any text exists. RefreshHintIcon hides it later once text is
        // present or the entry is focused.
        ShowHintIcon();
        // The three handlers attached here are the same three that Dispose removes.
        AttachListeners();
    }

    /// <summary>
    /// After this, the cell stops raising its own text, completed and focus events and stops
    /// reloading on focus changes.
    /// </summary>
    public void Dispose() => DetachListeners();

    public void GetFocus(object sender, EventArgs eventArgs) => EntryField?.Focus();

    public void SetTextColor(Color textColor) => EntryField.TextColor = textColor;

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so completion is passed on when Next is disabled, or when
    /// Next is not enabled and also has ReturnType.Next. Example: A(Next) to B(disabled, Next) to
    /// C(enabled). B.OnComplete focuses C, B raises Completed, then A raises Completed. If B had
    /// ReturnType.Done, the chain would stop at B.
    /// </summary>
    public void OnComplete(object sender, EventArgs eventArgs)
    {
        // Check if the return type is ReturnType.Next
        if (ReturnType == ReturnType.Next)
        {
            // If the next cell is disabled, or not enabled and also moving on, pass completion along to it
            if (Next != null && (Next.IsDisabled || !Next.IsCellEnabled && Next is { ReturnType: ReturnType.Next }))
            {
                Next.OnComplete(this, EventArgs.Empty);
            }
            else
            {
                // Move focus to the next ListEntryText
                Next?.GetFocus(this, EventArgs.Empty);
            }
        }

        // Raised on every completion, whatever the ReturnType, and only after any focus handoff.
        // The event args are null.
        Completed?.Invoke(this, null);
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        // The base handler runs even for disabled cells. Only the focus and cursor steps below are
        // skipped.
        base.OnCellTapped(sender, e);

        // Return if the cell is disabled
        if (IsDisabled || EntryField == null)
            return;

        // Focus on the entry field
        EntryField.Focus();

        // An empty or null text has no end to move to, so the cursor is left where it is.
        if (string.IsNullOrEmpty(EntryField.Text))
            return;

        // Puts the caret after the last character. For text "abc" the position becomes 3, so
        // typing appends.
        EntryField.CursorPosition = EntryField.Text.Length;
    }

    private void AttachListeners()
    {
        EntryField.TextChanged += EntryFieldTextChanged;
        EntryField.Completed += OnComplete;
        EntryField.FocusChanged += OnFocusChanged;
    }

    private void DetachListeners()
    {
        EntryField.TextChanged -= EntryFieldTextChanged;
        EntryField.Completed -= OnComplete;
        EntryField.FocusChanged -= OnFocusChanged;
    }

    public void EntryFieldTextChanged(object sender, TextChangedEventArgs e)
    {
        // The regex replacement runs only for the numeric keyboard and only on a non-null
        // DetailText.
        if (Keyboard == Keyboard.Numeric)
        {
            var regex = new Regex("/^(\\d+(?:[\\.\\,]\\d{2})?)$/");
            if (DetailText != null)
            {
                DetailText = regex.Replace(DetailText, "");
            }
        }
        // Raised for every keyboard type, with the entry's original event args.
        EntryTextChanged?.Invoke(this, e);
    }

    public void OnFocusChanged(object sender, FocusEventArgs e)
    {
        // Forwards the entry's own sender, not this cell. Reload follows so the hint icon reflects
        // the new focus state.
        FocusChanged?.Invoke(sender, e);
        Reload();
    }

    private void RefreshHintIcon()
    {
        // Shows the hint only when there is no detail text and the entry is unfocused. Example:
        // with DetailText "" and the entry unfocused the icon shows; after typing "5" it hides.
        var isHintVisible = string.IsNullOrEmpty(DetailText) && EntryField != null && !EntryField.IsFocused;
        // Hides the icon first so every non-hint case ends up hidden.
        AccessoryView.IsVisible = false;

        if (!isHintVisible)
            return;

        ShowHintIcon();
    }

    private void ShowHintIcon()
    {
        AccessoryView.Source = (FileImageSource)ImageSourceHelper.EditIcon;
        AccessoryView.IsVisible = true;
    }

    private static void IsCellEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (ListEntryText)bindable;
        // Disabled / Enabled logic
        var isEnabled = (bool)newValue;
        cell.EntryField.IsEnabled = isEnabled;
        // The background is White when enabled and Aluminium when disabled.
        cell.BackgroundColor = isEnabled ? StyleHelper.White : StyleHelper.Aluminium;
    }
    #region View Properties

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var clock = (ListEntryText)bindable;
        clock.TitleSpan.Text = (string)newValue;
    }

    protected override void OnDetailTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var textArea = (ListEntryText)bindable;
        var detailText = (string)newValue;
        // Writes the same value to the entry and the label, so switching views on a disabled
        // change shows the same text.
        textArea.EntryField.Text = detailText;
        textArea.ValueTextLabel.Text = detailText;

        Reload();
    }

    protected override void OnDetailTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        var textArea = (ListEntryText)bindable;
        textArea.EntryField.TextColor = (Color)newValue;
    }

    private static void ReturnTypeChanged(BindableObject bindable, object value, object newValue)
    {
        // The ReturnType property is a convenience around the EntryField.ReturnType property
        var entryWithIconCell = (ListEntryText)bindable;
        entryWithIconCell.EntryField.ReturnType = (ReturnType)newValue;
    }

    private static void ValidationTextPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        // The ValidationTextProperty property is a convenience around the ErrorBox.ValidationText property
        var textAreaWithIconCell = (ListEntryText)bindable;
        textAreaWithIconCell.ErrorBox.ValidationText = (string)newValue;
    }
    private static void KeyboardTypeChanged(BindableObject bindable, object value, object newValue)
    {
        var textArea = (ListEntryText)bindable;
        textArea.EntryField.Keyboard = (Keyboard)newValue;
    }

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListEntryText)bindable).Reload();
    }

    protected override void OnDisabledStateChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListEntryText)bindable).Reload();
    }

    protected override void OnDisabledTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        var disabledTextColor = (Color)newValue;
        var cell = (ListEntryText)bindable;
        cell.ValueTextLabel.TextColor = disabledTextColor;
    }

    public void Reload()
    {
        // The label and the entry are toggled oppositely below, so exactly one of them is visible.
        ValueTextLabel.IsVisible = IsDisabled;

        if (IsDisabled && string.IsNullOrEmpty(EntryField.Text))
        {
            // A disabled cell with no text shows "-" so the row is not blank. Example: IsDisabled
            // true and Text null gives "-".
            ValueTextLabel.Text = "-";
        }
        else
        {
            ValueTextLabel.Text = EntryField.Text;
        }

        EntryField.IsVisible = !IsDisabled;
        EntryField.IsEnabled = !IsDisabled;
        TitleSpan.TextColor = IsDisabled ? DisabledTextColor : TitleTextColor;
        // Shows the asterisk only when the cell is both enabled and required. A disabled required
        // cell shows none.
        RequiredField.Text = !IsDisabled && IsRequired ? "*" : string.Empty;

        // Disabled cells never show the accessory. Enabled cells defer to the hint rule.
        if (IsDisabled)
        {
            AccessoryView.IsVisible = false;
        }
        else
        {
            RefreshHintIcon();
        }
    }

    protected override void OnShouldHideBottomDividerLineStateChanged(
        BindableObject bindable,
        object oldvalue,
        object newvalue)
    {
        // The flag is inverted: true hides the divider, false shows it.
        BottomDividerLine.IsVisible = !(bool)newvalue;
    }    

    /// <summary>
    /// Only columns 0 and 2 change, and column 1 keeps its width. The grid needs at least three
    /// column definitions.
    /// </summary>
    public void UpdateLayoutGridDefinition(GridLength labelColumnSize, GridLength textColumnSize)
    {
        LayoutGrid.ColumnDefinitions[0].Width = labelColumnSize;
        LayoutGrid.ColumnDefinitions[2].Width = textColumnSize;
    }

    #endregion
}
