/*
 * A list item for entering a phone number that also shows a formatted copy of what the user types.
 * Each change to DetailText clears the validation message, then formats the number on a new
 * thread. Formatting uses the Country whose Code equals CountryCode, and the result is posted back
 * to the main thread as FormattedPhoneNumber. That property's callback decides whether the
 * formatted line is visible. The validation text is forwarded to the error box, and focusing or
 * tapping the row places the cursor after the existing text.
 */
using Microsoft.Maui.Controls.Shapes;
using PhoneNumbers;

namespace JalneTia;

public partial class ListPhoneNumberField : BaseListItem, IValidateView
{
	/// <summary>
	/// Matched against Country.Code during formatting. If no country matches, FirstOrDefault passes
	/// null to the formatter.
	/// </summary>
	private string _countryCode;
	private List<Country> _countries;

	public static BindableProperty FormattedPhoneNumberProperty =
		BindableProperty.Create(
            nameof(FormattedPhoneNumber),
            typeof(string),
            typeof(ListPhoneNumberField),
            null,
    		propertyChanged: OnFormattedTextChanged);

    private static BindableProperty ValidationTextProperty =
		BindableProperty.Create(
            nameof(ValidationText),
            typeof(string),
            typeof(ListEntryText),
            null,
    		propertyChanged: ValidationTextPropertyChanged);

    public string CountryCode
    {
        get
        {
            return _countryCode;
        }
        set
        {
            _countryCode = value;
        }
    }

    public List<Country> Countries
    {
        get
        {
            return _countries;
        }
        set
        {
            _countries = value;
        }
    }

	public string FormattedPhoneNumber
	{
		get => (string)GetValue(FormattedPhoneNumberProperty);
		set => SetValue(FormattedPhoneNumberProperty, value);
	}

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

	public ListPhoneNumberField()
	{
		InitializeComponent();

		EntryField.BindingContext = this;
		EntryField.Keyboard = Keyboard.Telephone;
		EntryField.IsPassword = false;

		BackgroundColor = StyleHelper.White;
	}

	private static void OnFormattedTextChanged(BindableObject bindable, object value, object newValue)
	{
		ListPhoneNumberField listPhoneNumberField = (ListPhoneNumberField)bindable;

		listPhoneNumberField.FormattedTextField.Text = (string)newValue;

		// Shown only when the raw input does not start with '+' and the formatted text is longer
		// than two characters. For example, "02071234567" formatted to "020 7123 4567" is shown,
		// while "+4420..." hides the line whatever the formatted result.
		bool showFormattedText = (listPhoneNumberField.DetailText.Length <= 0 || listPhoneNumberField.DetailText[0] != '+') &&
			(listPhoneNumberField.FormattedTextField.Text != null && listPhoneNumberField.FormattedTextField.Text.Length > 2);

		listPhoneNumberField.FormattedTextField.IsVisible = showFormattedText;
	}

    protected override void OnDetailTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
		// Any earlier error is cleared as soon as the text changes, before the new number is
		// formatted.
		ValidationText = string.Empty;

		// Countries must be assigned before the first edit, because the lambda calls
		// FirstOrDefault on _countries. The result is marshalled back to the main thread because
		// setting FormattedPhoneNumber updates views.
		ServiceManager.Current.ThreadingService.InvokeOnNewThread(() =>
		{
			(string tidiedNumber, string formattedNumber) = PhoneNumberHelper.FormatPhoneNumber(DetailText,
				_countries.FirstOrDefault(c => c.Code == _countryCode));

			ServiceManager.Current.ThreadingService.BeginInvokeOnMainThread(() =>
            {
                // When the formatter returns no formatted number, the tidied input is shown
                // instead.
                FormattedPhoneNumber = formattedNumber ?? tidiedNumber;
            });
		});
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        base.OnCellTapped(sender, e);

        if (IsDisabled || EntryField == null)
		{
			return;
		}

		EntryField.Focus();

        if (string.IsNullOrEmpty(EntryField.Text))
        {
            return;
        }
		
        // Puts the cursor after the existing text so that typing appends to it.
        EntryField.CursorPosition = EntryField.Text.Length;
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        TitleSpan.Text = (string)newValue;
    }

    protected override void OnDetailTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        EntryField.TextColor = (Color)newValue;
    }

    private static void ValidationTextPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        ListPhoneNumberField listPhoneNumberField = (ListPhoneNumberField)bindable;
        listPhoneNumberField.ErrorBox.ValidationText = (string)newValue;
    }

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        // Both flags are read when IsRequired changes, so the asterisk appears only for an
        // enabled, required field.
        RequiredField.Text = !IsDisabled && IsRequired ? "*" : string.Empty;
    }

    protected override void OnShouldHideBottomDividerLineStateChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        BottomDividerLine.IsVisible = !(bool)newvalue;
    }

    /// <summary>
    /// Returns false when EntryField is null. Otherwise it returns the entry's own focus result and
    /// then moves the cursor to the end of any text.
    /// </summary>
    public bool Focus()
    {
        var result = EntryField?.Focus() ?? false;

		if(!string.IsNullOrEmpty(EntryField?.Text))
		{
			EntryField.CursorPosition = EntryField.Text.Length;
		}

        return result;
    }
}
