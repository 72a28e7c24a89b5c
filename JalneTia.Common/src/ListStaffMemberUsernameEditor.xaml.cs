/*
 * Implements a titled text-entry row that switches between an editable Entry and a read-only value
 * label, controlled by a toggle switch. Typing flows from EntryField into TextValue, whose change
 * handler mirrors the text into the entry and the label and refreshes the edit hint icon. Changing
 * IsCellToggled runs IsToggledPropertyChanged, which honours the toggle only while the switch is
 * enabled and then calls RefreshCellState to swap which controls are visible. A non-empty
 * ValidationText keeps the editor area visible whatever the toggle state. Entry listeners are
 * attached in the constructor and released by Dispose.
 */
using System.Runtime.CompilerServices;

namespace JalneTia;

public partial class ListStaffMemberUsernameEditor : StackLayout, IValidateView
{
    /// <summary>
    /// Raised after TextValue has already taken the new text, so subscribers that read TextValue
    /// see the updated value.
    /// </summary>
    public event EventHandler<TextChangedEventArgs>? EntryTextChanged;

    /// <summary>
    /// Forwarded from EntryField's Completed event with this control as the sender.
    /// </summary>
    public event EventHandler<EventArgs> Completed;

    public static readonly BindableProperty TitleTextProperty =
        BindableProperty.Create(
            nameof(TitleText),
            typeof(string),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: TitleTextPropertyChanged);

    public string TitleText
    {
        get { return (string)GetValue(TitleTextProperty); }
        set { SetValue(TitleTextProperty, value); }
    }

    public static readonly BindableProperty SubTitleTextProperty =
        BindableProperty.Create(
            nameof(TitleText),
            typeof(string),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: SubTitleTextPropertyChanged);

    public string SubTitleText
    {
        get { return (string)GetValue(SubTitleTextProperty); }
        set { SetValue(SubTitleTextProperty, value); }
    }

    // Validation
    static BindableProperty ValidationTextProperty =
        BindableProperty.Create(
            nameof(ValidationText),
            typeof(string),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: ValidationTextPropertyChanged);

    public string ValidationText
    {
        get { return (string)GetValue(ValidationTextProperty); }
        set { SetValue(ValidationTextProperty, value); }
    }

    // Value
    public static readonly BindableProperty TextValueProperty =
        BindableProperty.Create(
            nameof(TextValue),
            typeof(string),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: ValueTextPropertyChanged);

    public string TextValue
    {
        get { return (string)GetValue(TextValueProperty); }
        set { SetValue(TextValueProperty, value); }
    }

    public static readonly BindableProperty IsRequiredProperty =
        BindableProperty.Create(
            nameof(IsRequired),
            typeof(bool),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: IsRequiredPropertyChanged);

    public bool IsRequired
    {
        get { return (bool)GetValue(IsRequiredProperty); }
        set { SetValue(IsRequiredProperty, value); }
    }

    public static readonly BindableProperty IsCellToggledProperty =
        BindableProperty.Create(
            nameof(IsCellToggled),
            typeof(bool),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: IsToggledPropertyChanged);

    /// <summary>
    /// Used to set the value of the switch
    /// </summary>
    public bool IsCellToggled
    {
        get
        {
            return (bool)GetValue(IsCellToggledProperty);
        }
        set
        {
            // The guard lives only in this CLR setter. While the cell is disabled, the setter
            // writes back the last value accepted while enabled, so the request is dropped. Code
            // that calls SetValue directly skips this check.
            if (IsCellEnabled is true)
                _isCellToggled = value;

            SetValue(IsCellToggledProperty, _isCellToggled);
        }
    }

    public static readonly BindableProperty IsCellEnabledProperty =
        BindableProperty.Create(
            nameof(IsCellEnabled),
            typeof(bool),
            typeof(ListStaffMemberUsernameEditor),
            propertyChanged: IsCellEnabledPropertyChanged);

    public bool IsCellEnabled
    {
        get
        {
            return (bool)GetValue(IsCellEnabledProperty);
        }
        set
        {
            SetValue(IsCellEnabledProperty, value);
        }
    }

    /// <summary>
    /// IsCellEnabled defaults to false, so setting it to true here fires
    /// IsCellEnabledPropertyChanged, which enables the switch and paints the white background. The
    /// hint icon is shown unconditionally at start, before any text or focus exists.
    /// </summary>
    public ListStaffMemberUsernameEditor()
    {
        InitializeComponent();

        CellSwitch.BindingContext = this;
        IsCellEnabled = true;

        BackgroundColor = StyleHelper.White;

        ShowHintIcon();
        AttachListeners();
    }

    /// <summary>
    /// Must be called to unhook the three EntryField handlers that the constructor attached.
    /// </summary>
    public void Dispose()
    {
        DetachListeners();
    }
    
    private bool _isCellToggled = false;

    /// <summary>
    /// Attach logic from the event listeners
    /// </summary>
    private void AttachListeners()
    {
        EntryField.TextChanged += EntryFieldTextChanged;
        EntryField.Completed += OnComplete;
        EntryField.FocusChanged += OnFocusChanged;
    }

    /// <summary>
    /// Detach logic from the event listeners
    /// </summary>
    private void DetachListeners()
    {
        EntryField.TextChanged -= EntryFieldTextChanged;
        EntryField.Completed -= OnComplete;
        EntryField.FocusChanged -= OnFocusChanged;
    }

    public void EntryFieldTextChanged(object? sender, TextChangedEventArgs e)
    {
        // Setting TextValue runs ValueTextPropertyChanged, which writes the same string back to
        // EntryField. The value is equal, so the bindable property does not change again and no
        // loop occurs.
        TextValue = e.NewTextValue;

        EntryTextChanged?.Invoke(this, e);
    }

    public void OnComplete(object? sender, EventArgs eventArgs)
    {
        Completed?.Invoke(this, null);
    }

    public void OnFocusChanged(object? sender, FocusEventArgs e)
    {
        RefreshHintIcon();
    }

    void RefreshHintIcon()
    {
        // All four must hold. For example, if the text is empty and the entry is unfocused but the
        // cell is toggled, the icon stays hidden.
        var shouldShowHintIcon =
            string.IsNullOrEmpty(TextValue) &&
            EntryField != null &&
            EntryField.IsFocused is false &&
            IsCellToggled is false;

        // Hide the icon
        AccessoryView.IsVisible = false;

        // Display icon if needed
        if (shouldShowHintIcon is false)
            return;

        // Also reassigns the icon source each time, not just its visibility.
        ShowHintIcon();
    }

    void ShowHintIcon()
    {
        // Update icon
        AccessoryView.Source = ImageSourceHelper.EditIcon;

        // Show the icon
        AccessoryView.IsVisible = true;
    }

    /// <summary>
    /// When the cell is disabled, the IsCellToggled setter keeps the stored value, so a tap leaves
    /// the state unchanged.
    /// </summary>
    public void OnCellTapped(object sender, EventArgs e)
    {
        IsCellToggled = !IsCellToggled;
    }

    static void IsCellEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        var isEnabled = (bool)newValue;
        view.CellSwitch.IsEnabled = isEnabled;
        // Disabling the cell does not clear IsCellToggled. The switch is re-synced to the stored
        // toggle value each time enablement changes.
        view.CellSwitch.IsToggled = view.IsCellToggled;
        // Concrete is the shading used for the disabled state.
        view.BackgroundColor = isEnabled ? StyleHelper.White : StyleHelper.Concrete;
    }

    static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        var title = (string)newValue;
        view.TitleLabel.Text = title;
    }

    static void SubTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        var title = (string)newValue;
        view.TitleSpan.Text = title;
    }

    static void ValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        var value = (string)newValue;
        view.EntryField.Text = value;
        // The label shows "-" in place of empty or null text, while the entry receives the raw
        // value.
        view.ValueText.Text = string.IsNullOrEmpty(value) ? "-" : value;
        view.RefreshHintIcon();
    }

    static void IsToggledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        // The effective state requires the switch to be enabled. For example, a disabled switch
        // with newValue true yields false, so the editor stays shown and the value label stays
        // hidden.
        var isEnabled = view.CellSwitch.IsEnabled && (bool)newValue;
        view.CellSwitch.IsToggled = isEnabled;
        view.RefreshCellState(isEnabled);
    }

    /// <summary>
    /// Call whenever enabling and disabling the cell
    /// </summary>
    public void RefreshCellState(bool isToggled) 
    {
        // Pending validation text keeps the editor area visible even when the cell is toggled, so
        // the ErrorBox message can still be seen.
        if (string.IsNullOrEmpty(ValidationText) is false)
        {
            EditorArea.IsVisible = true;
        }
        else
        {
            // Display the editor fields when not toggled
            EditorArea.IsVisible = (isToggled is false);
        }

        ValueText.IsVisible = isToggled;

        // Only fills the empty case. Non-empty text was already written to ValueText by
        // ValueTextPropertyChanged.
        if (string.IsNullOrEmpty(TextValue))
            ValueText.Text = "-";

        EntryField.IsVisible = isToggled is false;

        // The hint icon is always hidden in the read-only state. Otherwise RefreshHintIcon decides
        // from text, focus and toggle.
        if (isToggled)
        {
            AccessoryView.IsVisible = false;
        }
        else 
        {
            RefreshHintIcon();
        }
    }

    static void ValidationTextPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        var validationText = (string)newValue;

        view.ErrorBox.ValidationText = validationText;

        // Reads the switch's actual IsToggled rather than IsCellToggled, because
        // IsToggledPropertyChanged may have forced the switch off while disabled.
        var isEnabled = view.CellSwitch.IsToggled;

        view.RefreshCellState(isEnabled);
    }

    static void IsRequiredPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        var view = (ListStaffMemberUsernameEditor)bindable;
        var isRequired = (bool)newValue;
        // An asterisk marks a required field, and clearing the flag empties the marker.
        view.RequiredField.Text = isRequired ? "*" : string.Empty;
    }
}
