/*
 * Keeps a bound number and its on-screen text in step along three paths: typing while focused
 * parses the entry and writes NumericText, gaining focus swaps in the unformatted number for
 * editing, and losing focus or any display property change calls ShowValue to write the formatted
 * text. ShowValue does nothing while the entry is focused, so a binding update never overwrites
 * what the user is typing. This row writes NumericText in invariant culture, while the entry's
 * text is read and written in the current culture. Focus and text events of the inner entry are
 * passed on, and Reload applies the disabled and required states to the title, asterisk and entry.
 */
using System.Globalization;

namespace JalneTia;

/// <summary>
/// List row for a number: the title on the left and a numeric entry on the right. NumericText
/// holds the plain number (bound two-way to a decimal or whole-number property); while the entry
/// is not focused it shows the number formatted with two decimals (or none when ShowDecimals is
/// off) and a percent sign when ShowAsPercentage is on; a percentage is held as a fraction (0.25) and
/// shown and typed as 25. ValueText is shown while there is no number.
/// </summary>
public class ListEntryNumeric : BaseListItem, IValidateView
{
    /// <summary>
    /// Parsed with the invariant culture, so a value written from code or a binding must use "." as
    /// its decimal separator, e.g. "0.25".
    /// </summary>
    public static readonly BindableProperty NumericTextProperty = BindableProperty.Create(nameof(NumericText), typeof(string), typeof(ListEntryNumeric), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ListEntryNumeric)b).ShowValue());
    public static readonly BindableProperty ValueTextProperty = BindableProperty.Create(nameof(ValueText), typeof(string), typeof(ListEntryNumeric), propertyChanged: (b, o, n) => ((ListEntryNumeric)b).ShowValue());
    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(ListEntryNumeric), propertyChanged: (b, o, n) => ((ListEntryNumeric)b).EntryField.Placeholder = (string)n);
    public static readonly BindableProperty ShowAsPercentageProperty = BindableProperty.Create(nameof(ShowAsPercentage), typeof(bool), typeof(ListEntryNumeric), false, propertyChanged: (b, o, n) => ((ListEntryNumeric)b).ShowValue());
    public static readonly BindableProperty ShowDecimalsProperty = BindableProperty.Create(nameof(ShowDecimals), typeof(bool), typeof(ListEntryNumeric), true, propertyChanged: (b, o, n) => ((ListEntryNumeric)b).ShowValue());
    public static readonly BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(ListEntryNumeric), propertyChanged: (b, o, n) => ((ListEntryNumeric)b).ErrorBox.ValidationText = (string)n);

    private readonly Span TitleSpan = new Span();
    private readonly Span RequiredField = new Span { TextColor = StyleHelper.Laser };
    private readonly BorderlessNumericEntry EntryField = new BorderlessNumericEntry { Keyboard = Keyboard.Numeric, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.End };
    private readonly ErrorBox ErrorBox = new ErrorBox { HorizontalOptions = LayoutOptions.Fill };
    private readonly BoxView BottomDividerLine = new BoxView { HeightRequest = 1, BackgroundColor = StyleHelper.Aluminium };

    /// <summary>
    /// Raised for every text change of the entry, including those written by ShowValue and on
    /// focus, not only for typing.
    /// </summary>
    public event EventHandler<TextChangedEventArgs> EntryTextChanged;

    public event EventHandler<FocusEventArgs> FocusChanged;

    public ListEntryNumeric()
    {
        Spacing = 0;
        BackgroundColor = StyleHelper.White;
        var grid = new Grid
        {
            Padding = new Thickness(12, 0),
            MinimumHeightRequest = 44,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }
        };
        grid.Add(new Label { VerticalOptions = LayoutOptions.Center, FormattedText = new FormattedString { Spans = { TitleSpan, new Span { Text = " " }, RequiredField } } }, 0);
        grid.Add(EntryField, 1);
        Children.Add(grid);
        Children.Add(ErrorBox);
        Children.Add(BottomDividerLine);

        // The same handler serves both focus events; it tells them apart by
        // FocusEventArgs.IsFocused.
        EntryField.TextChanged += OnEntryFieldTextChanged;
        EntryField.Focused += OnEntryFocusChanged;
        EntryField.Unfocused += OnEntryFocusChanged;
    }

    public string NumericText
    {
        get => (string)GetValue(NumericTextProperty);
        set => SetValue(NumericTextProperty, value);
    }

    public string ValueText
    {
        get => (string)GetValue(ValueTextProperty);
        set => SetValue(ValueTextProperty, value);
    }

    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public bool ShowAsPercentage
    {
        get => (bool)GetValue(ShowAsPercentageProperty);
        set => SetValue(ShowAsPercentageProperty, value);
    }

    public bool ShowDecimals
    {
        get => (bool)GetValue(ShowDecimalsProperty);
        set => SetValue(ShowDecimalsProperty, value);
    }

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    private void OnEntryFieldTextChanged(object sender, TextChangedEventArgs e)
    {
        // Only typing changes the number; the formatted text written by ShowValue does not.
        if (EntryField.IsFocused)
        {
            // Removes a percent sign, so text such as "25%" left in the entry still parses as 25.
            var text = (e.NewTextValue ?? string.Empty).Replace("%", string.Empty).Trim();
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number))
            {
                // Typed 12.5 with ShowAsPercentage on stores "0.125". Typed 3.6 with ShowDecimals
                // off stores "4"; Math.Round on a decimal rounds halves to even, so 2.5 stores
                // "2".
                NumericText = (ShowAsPercentage ? number / 100 : ShowDecimals ? number : Math.Round(number)).ToString(CultureInfo.InvariantCulture);
            }
            else if (text.Length == 0)
            {
                // Cleared text stores zero, while unparsable text such as "-" leaves the previous
                // number in place.
                NumericText = "0";
            }
        }

        // Listeners hear of the change only after NumericText has been updated.
        EntryTextChanged?.Invoke(this, e);
    }

    private void OnEntryFocusChanged(object sender, FocusEventArgs e)
    {
        // Listeners are told before the entry text is swapped.
        FocusChanged?.Invoke(this, e);

        if (e.IsFocused)
        {
            // The plain number is edited; the formatted one comes back when the entry is left.
            EntryField.Text = TryGetNumber(out var number) ? Shown(number).ToString(CultureInfo.CurrentCulture) : string.Empty;
        }
        else
        {
            ShowValue();
        }
    }

    /// <summary>
    /// A null or empty NumericText fails to parse, which makes ShowValue fall back to ValueText.
    /// </summary>
    private bool TryGetNumber(out decimal number) => decimal.TryParse(NumericText, NumberStyles.Number, CultureInfo.InvariantCulture, out number);

    /// <summary>
    /// Turns a stored fraction into the number the user sees, e.g. 0.25 becomes 25.
    /// </summary>
    private decimal Shown(decimal number) => ShowAsPercentage ? number * 100 : number;

    private void ShowValue()
    {
        // Skipped while editing; the unfocus handler calls ShowValue again once the user leaves
        // the entry.
        if (EntryField.IsFocused)
            return;

        // For example, 0.25 as a percentage with decimals shows "25.00%", and 12.7 without
        // decimals shows "13".
        EntryField.Text = TryGetNumber(out var number)
            ? Shown(number).ToString(ShowDecimals ? "0.00" : "0", CultureInfo.CurrentCulture) + (ShowAsPercentage ? "%" : string.Empty)
            : ValueText;
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        if (!IsDisabled)
        {
            // A tap anywhere on the row moves the keyboard focus into the entry.
            EntryField.Focus();
        }
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) => TitleSpan.Text = (string)newValue;

    /// <summary>
    /// Required and disabled states both feed the asterisk, so each change redraws them together.
    /// </summary>
    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object oldValue, object newValue) => Reload();

    protected override void OnDisabledStateChanged(BindableObject bindable, object oldValue, object newValue) => Reload();

    protected override void OnShouldHideBottomDividerLineStateChanged(BindableObject bindable, object oldValue, object newValue) => BottomDividerLine.IsVisible = !(bool)newValue;

    private void Reload()
    {
        // The asterisk shows only when the row is required and also enabled.
        EntryField.IsEnabled = !IsDisabled;
        EntryField.TextColor = IsDisabled ? DisabledTextColor : DetailTextColor;
        TitleSpan.TextColor = IsDisabled ? DisabledTextColor : TitleTextColor;
        RequiredField.Text = !IsDisabled && IsRequired ? "*" : string.Empty;
    }
}
