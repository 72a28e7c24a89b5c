using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;

namespace JalneTia;

public partial class ListDatePickerView : BaseListItem, IVisualElement, IValidateView
{
    public static readonly BindableProperty AccessoryViewProperty =
        BindableProperty.Create(nameof(AccessoryViewType), typeof(AccessoryViewType), typeof(ListDatePickerView),
            AccessoryViewType.None,
            propertyChanged: AccessoryViewTypePropertyChanged);

    private static BindableProperty ValidationTextProperty = BindableProperty.Create(
        nameof(ValidationText),
        typeof(string),
        typeof(ListDatePickerView),
        null,
        propertyChanged: ValidationTextPropertyChanged);

    public static BindableProperty DateTimeValueProperty =
        BindableProperty.Create(nameof(DateTimeValue), typeof(DateTime?), typeof(ListDatePickerView), null,
            propertyChanged: DateTimeValuePropertyChanged);

    private ICommand _editCommand;

    public ListDatePickerView()
    {
        InitializeComponent();
        BackgroundColor = StyleHelper.White;
        // The format is read once per instance, so a later language change is not reflected until
        // the view is rebuilt.
        DatePicker.Format = GetDatePickerShortDateFormat();
    }

    /// <summary>
    /// The command is created on first access and reused afterwards, so bindings always see the
    /// same instance.
    /// </summary>
    public ICommand EditCommand => _editCommand ?? (_editCommand = new RelayCommand(OnEdit));

    public AccessoryViewType AccessoryViewType
    {
        get => (AccessoryViewType)GetValue(AccessoryViewProperty);
        set => SetValue(AccessoryViewProperty, value);
    }

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    public DateTime? DateTimeValue
    {
        get => (DateTime?)GetValue(DateTimeValueProperty);
        set => SetValue(DateTimeValueProperty, value);
    }

    public event EventHandler<EventArgs> Completed;

    public event EventHandler<FocusEventArgs> OnFieldFocused;

    private static string GetDatePickerShortDateFormat()
    {
        // "en-us" puts the month first without padding. Every other language puts the day first
        // with two digits.
        return LanguageHelper.CurrentLanguage == "en-us"
            ? "M/dd/yyyy"
            : "dd/MM/yyyy";
    }

    protected void OnEdit()
    {
        // A disabled row ignores taps, so the value is never seeded and the picker never opens.
        if (IsDisabled)
        {
            return;
        }

        // An empty value is seeded with the current time before opening. This gives the picker a
        // date to show and makes RefreshDatePicker switch from the accessory icon to the picker.
        if (DateTimeValue == null)
        {
            DateTimeValue = DateTime.Now;
        }

        // A second tap while the picker is focused closes it instead of reopening it.
        if (DatePicker.IsFocused)
        {
            DatePicker.Unfocus();
        }
        else
        {
            GetFocus(this, null);
        }
    }

    public void GetFocus(object sender, EventArgs eventArgs)
    {
        DatePicker?.Focus();
        // Focus alone may not open the native dialog on Android, so the platform view is clicked
        // as well. The handler is null until the view is attached, and then only focus is
        // requested.
#if ANDROID
        if (DatePicker?.Handler is IDatePickerHandler { } handler)
        {
            handler.PlatformView.PerformClick();
        }
#endif

        OnFieldFocused?.Invoke(sender, null);
    }

    private void RefreshDatePicker()
    {
        DisabledLabel.IsVisible = IsDisabled;

        if (DateTimeValue != null)
        {
            DisabledLabel.Text = DateTimeValue.Value.ToString(GetDatePickerShortDateFormat());
        }

        // The picker is visible only when there is a value and the row is enabled. The accessory
        // icon shows only while there is no value, whether or not the row is disabled.
        DatePicker.IsVisible = DateTimeValue != null && !IsDisabled;
        AccessoryView.IsVisible = DateTimeValue == null;
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        ((ListDatePickerView)bindable).TitleSpan.Text = (string)newvalue;
    }

    protected override void OnTitleTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListDatePickerView)bindable).TitleSpan.TextColor = (Color)newValue;
    }

    protected override void OnDetailTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListDatePickerView)bindable).DatePicker.TextColor = (Color)newValue;
    }

    private static void ValidationTextPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListDatePickerView)bindable).ErrorBox.ValidationText = (string)newValue;
    }

    private static void DateTimeValuePropertyChanged(BindableObject bindable, object value, object newValue)
    {
        var that = (ListDatePickerView)bindable;

        // A null value leaves DatePicker.Date unchanged. The picker is hidden instead of being
        // reset.
        if (newValue != null)
        {
            that.DatePicker.Date = (DateTime)newValue;
        }

        that.RefreshDatePicker();
    }

    private static void AccessoryViewTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var that = (ListDatePickerView)bindable;
        var accessoryViewType = (AccessoryViewType)newValue;
        ImageSource imageSource = null;

        if (accessoryViewType == AccessoryViewType.Disclosure)
        {
            imageSource = ImageSourceHelper.ForwardButton;
        }

        // Only Forward maps to an image. Every other type, including None, hides the accessory
        // view.
        that.AccessoryView.IsVisible = imageSource != null;

        if (imageSource != null)
        {
            that.AccessoryView.Source = (FileImageSource)imageSource;
        }
    }

    public void OnDateSelected(object sender, DateChangedEventArgs e)
    {
        // DetailText uses the default DateTime format, not the short format shown in the row.
        DetailText = e.NewDate.ToString();
        DateTimeValue = e.NewDate;
        RefreshDatePicker();
    }

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListDatePickerView)bindable).RequiredField.Text = (bool)newValue ? "*" : string.Empty;
    }

    protected override void OnDisabledStateChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var that = (ListDatePickerView)bindable;
        var isDisabled = (bool)newvalue;

        that.DatePicker.IsEnabled = !isDisabled;
        that.TitleSpan.TextColor = isDisabled ? DisabledTextColor : TitleTextColor;

        that.RefreshDatePicker();
    }
}
