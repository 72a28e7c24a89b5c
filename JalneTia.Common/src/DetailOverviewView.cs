/*
 * Shows a detail summary made of a header, four optional text lines (person, address, email,
 * phone, date) and up to three action buttons. Each bindable property's change callback pushes the
 * new value into an element that InitializeComponent creates. Each text line, except the header,
 * is hidden when its value is null or empty. Any action-button change rebuilds the whole button
 * row, so the order on screen always follows the slot numbers rather than the order in which the
 * properties were set.
 */
namespace JalneTia;


public partial class DetailOverviewView : Grid
{

    /// <summary>
    /// All nine properties default to null and bind one way. A callback runs only when the stored
    /// value actually changes, so a property that is never set leaves its element as
    /// InitializeComponent created it.
    /// </summary>
    public static readonly BindableProperty DetailHeaderTextProperty = BindableProperty.Create(nameof(DetailHeaderText), typeof(string), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, DetailHeaderTextChanged);
    public static readonly BindableProperty PersonTextProperty = BindableProperty.Create(nameof(PersonText), typeof(string), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, PersonTextChanged);
    public static readonly BindableProperty AddressTextProperty = BindableProperty.Create(nameof(AddressText), typeof(string), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, AddressTextChanged);
    public static readonly BindableProperty EmailTextProperty = BindableProperty.Create(nameof(EmailText), typeof(string), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, EmailTextChanged);
    public static readonly BindableProperty PhoneTextProperty = BindableProperty.Create(nameof(PhoneText), typeof(string), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, PhoneTextChanged);
    public static readonly BindableProperty DateTextProperty = BindableProperty.Create(nameof(DateText), typeof(string), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, DateTextChanged);
    public static readonly BindableProperty ActionButton1Property = BindableProperty.Create(nameof(ActionButton1), typeof(ActionButton), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, ActionButton1Changed);
    public static readonly BindableProperty ActionButton2Property = BindableProperty.Create(nameof(ActionButton2), typeof(ActionButton), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, ActionButton2Changed);
    public static readonly BindableProperty ActionButton3Property = BindableProperty.Create(nameof(ActionButton3), typeof(ActionButton), typeof(DetailOverviewView), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, ActionButton3Changed);



    public string DetailHeaderText
    {
        get => (string)GetValue(DetailHeaderTextProperty);
        set => SetValue(DetailHeaderTextProperty, value);
    }

    /// <summary>
    /// Only copies the text, so an empty or null header leaves the title label blank but still
    /// visible.
    /// </summary>
    private static void DetailHeaderTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        DetailOverviewView view = (DetailOverviewView)bindable;
        view.DetailTitleLabel.Text = (string)newvalue;
    }


    public string PersonText
    {
        get => (string)GetValue(PersonTextProperty);
        set => SetValue(PersonTextProperty, value);
    }

    /// <summary>
    /// A null or empty value hides the whole PersonLine, not just the label. For example, setting
    /// "" clears PersonLabel and hides the line, and setting "x" shows it again.
    /// </summary>
    private static void PersonTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        string personText = newvalue as string;
        DetailOverviewView view = (DetailOverviewView)bindable;
        view.PersonLabel.Text = personText;
        view.PersonLine.IsVisible = !string.IsNullOrEmpty(personText);
    }

    public string AddressText
    {
        get => (string)GetValue(AddressTextProperty);
        set => SetValue(AddressTextProperty, value);
    }

    /// <summary>
    /// Follows the same pattern as PersonTextChanged: AddressLine is visible only while the text is
    /// non-empty.
    /// </summary>
    private static void AddressTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        string addressText = newvalue as string;
        DetailOverviewView view = (DetailOverviewView)bindable;
        view.AddressLabel.Text = addressText;
        view.AddressLine.IsVisible = !string.IsNullOrEmpty(addressText);
    }

    public string EmailText
    {
        get => (string)GetValue(EmailTextProperty);
        set => SetValue(EmailTextProperty, value);
    }

    /// <summary>
    /// Follows the same pattern: EmailLine is hidden for a null or empty value.
    /// </summary>
    private static void EmailTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        string emailText = newvalue as string;
        DetailOverviewView view = (DetailOverviewView)bindable;
        view.EmailLabel.Text = emailText;
        view.EmailLine.IsVisible = !string.IsNullOrEmpty(emailText);
    }

    public string PhoneText
    {
        get => (string)GetValue(PhoneTextProperty);
        set => SetValue(PhoneTextProperty, value);
    }

    /// <summary>
    /// Follows the same pattern: PhoneLine is hidden for a null or empty value.
    /// </summary>
    private static void PhoneTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        string phoneText = newvalue as string;
        DetailOverviewView view = (DetailOverviewView)bindable;
        view.PhoneLabel.Text = phoneText;
        view.PhoneLine.IsVisible = !string.IsNullOrEmpty(phoneText);
    }

    public string DateText
    {
        get => (string)GetValue(DateTextProperty);
        set => SetValue(DateTextProperty, value);
    }

    /// <summary>
    /// Follows the same pattern: DateLine is hidden for a null or empty value.
    /// </summary>
    private static void DateTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        string dateText = newvalue as string;
        DetailOverviewView view = (DetailOverviewView)bindable;
        view.DateLabel.Text = dateText;
        view.DateLine.IsVisible = !string.IsNullOrEmpty(dateText);
    }

    public ActionButton ActionButton1
    {
        get => (ActionButton)GetValue(ActionButton1Property);
        set => SetValue(ActionButton1Property, value);
    }

    /// <summary>
    /// Ignores both values and rebuilds the full row from the current state of all three slots.
    /// </summary>
    private static void ActionButton1Changed(BindableObject bindable, object oldvalue, object newvalue)
    {
        ((DetailOverviewView)bindable).OrderActionButtons();
    }

    public ActionButton ActionButton2
    {
        get => (ActionButton)GetValue(ActionButton2Property);
        set => SetValue(ActionButton2Property, value);
    }

    private static void ActionButton2Changed(BindableObject bindable, object oldvalue, object newvalue)
    {
        ((DetailOverviewView)bindable).OrderActionButtons();
    }

    public ActionButton ActionButton3
    {
        get => (ActionButton)GetValue(ActionButton3Property);
        set => SetValue(ActionButton3Property, value);
    }

    private static void ActionButton3Changed(BindableObject bindable, object oldvalue, object newvalue)
    {
        ((DetailOverviewView)bindable).OrderActionButtons();
    }

    /// <summary>
    /// Produces the row from scratch each time, skipping empty slots. For example, if only slots 1
    /// and 3 are set, the row holds [button1, button3], and later setting slot 2 inserts it between
    /// them.
    /// </summary>
    private void OrderActionButtons()
    {
        // Clearing first means each set button appears exactly once, and any button that was
        // replaced or set to null drops out of the row.
        ActionButtonLayout.Children.Clear();

        if (ActionButton1 is not null) ActionButtonLayout.Children.Add(ActionButton1);
        if (ActionButton2 is not null) ActionButtonLayout.Children.Add(ActionButton2);
        if (ActionButton3 is not null) ActionButtonLayout.Children.Add(ActionButton3);
    }

    /// <summary>
    /// The callbacks dereference elements that InitializeComponent builds, so that call must come
    /// before any property value reaches them.
    /// </summary>
    public DetailOverviewView()
	{
		InitializeComponent();
	}
}
