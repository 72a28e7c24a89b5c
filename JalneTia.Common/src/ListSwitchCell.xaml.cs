/*
 * A list row with a title and a switch that mirrors the bool IsCellToggled. Tapping the row or
 * flipping the switch changes that value, but only while IsCellEnabled is true. Property callbacks
 * keep the switch's shown state, its enabled flag and the row colours consistent with
 * IsCellEnabled, ShowToggleOnDisable and HighlightDisabledView. The _selfToggle flag breaks the
 * loop between writing CellSwitch.IsToggled and the switch's Toggled handler writing IsCellToggled
 * back. Listeners learn of each change through CellToggleChanged.
 */
using JalneTia.Localization;

namespace JalneTia;

public partial class ListSwitchCell : BaseListItem
{
    /// <summary>
    /// Raised with the value shown on the switch, not the stored one. A disabled switch with
    /// ShowToggleOnDisable off reports false.
    /// </summary>
    public event Action<bool>? CellToggleChanged;

    /// <summary>
    /// The last value accepted while the cell was enabled; the IsCellToggled setter falls back to
    /// it when the cell is disabled.
    /// </summary>
    private bool _isCellToggled;
    /// <summary>
    /// Set while this class writes CellSwitch.IsToggled itself, so CellSwitch_OnToggled ignores the
    /// Toggled event that the write causes.
    /// </summary>
    protected bool _selfToggle = false;

    public ListSwitchCell()
    {
        this.InitializeComponent();

        // The switch's XAML bindings resolve against this cell's own properties.
        this.CellSwitch.BindingContext = this;
        // This differs from the bool default of false, so IsCellEnabledPropertyChanged runs and
        // the switch starts enabled.
        this.IsCellEnabled = true;

        this.BackgroundColor = StyleHelper.White;
    }

    protected override void OnCellTapped(object? sender, EventArgs e)
    {
        base.OnCellTapped(sender, e);

        // The base tap handling still runs for a disabled cell; only the toggle is skipped.
        if (this.IsCellEnabled == false)
            return;

        // The toggle goes through the setter, so IsToggledPropertyChanged updates the switch and
        // raises CellToggleChanged.
        IsCellToggled = !IsCellToggled;
    }

    public static readonly BindableProperty OnColorProperty = BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(ListSwitchCell),
            null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: OnColorPropertyChanged);

    public Color OnColor
    {
        get => (Color)GetValue(OnColorProperty);
        set { SetValue(OnColorProperty, value); }
    }

    private void OnCellToggled(bool newValue)
    {
        CellToggleChanged?.Invoke(newValue);
    }

    /// <summary>
    /// The null default becomes false, so a disabled switch is shown off unless this is set.
    /// </summary>
    public static readonly BindableProperty ShowToggleOnDisableProperty = BindableProperty.Create(
        nameof(ShowToggleOnDisable),
        typeof(bool),
        typeof(ListSwitchCell),
        null,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        null,
        ShowToggleOnDisablePropertyChanged);

    public bool ShowToggleOnDisable
    {
        get => (bool)GetValue(ShowToggleOnDisableProperty);
        set => SetValue(ShowToggleOnDisableProperty, value);
    }

    public static readonly BindableProperty IsCellToggledProperty = BindableProperty.Create(nameof(IsCellToggled), typeof(bool), typeof(ListSwitchCell),
            null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: IsToggledPropertyChanged);

    public bool IsCellToggled
    {
        get => (bool)GetValue(IsCellToggledProperty);
        set
        {
            // A disabled cell rewrites its last accepted value, which discards the new one.
            // Bindings set IsCellToggledProperty directly and do not pass through this check.
            if (IsCellEnabled == false)
            {
                SetValue(IsCellToggledProperty, this._isCellToggled);
                return;
            }

            _isCellToggled = value;
            SetValue(IsCellToggledProperty, value);
        }
    }

    public static readonly BindableProperty IsCellEnabledProperty = BindableProperty.Create(
        nameof(IsCellEnabled),
        typeof(bool),
        typeof(ListSwitchCell),
        null,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: IsCellEnabledPropertyChanged);

    public bool IsCellEnabled
    {
        get => (bool)GetValue(IsCellEnabledProperty);
        set => SetValue(IsCellEnabledProperty, value);
    }

    /// <summary>
    /// Chooses how a disabled state is shown: true greys the background, false greys the title
    /// labels.
    /// </summary>
    public static readonly BindableProperty HighlightDisabledViewProperty = BindableProperty.Create(
        nameof(HighlightDisabledView),
        typeof(bool),
        typeof(ListSwitchCell),
        defaultValue: true,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: OnHighlightDisabledViewPropertyChanged);

    public bool HighlightDisabledView
    {
        get => (bool)GetValue(HighlightDisabledViewProperty);
        set => SetValue(HighlightDisabledViewProperty, value);
    }

    private static void IsCellEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (ListSwitchCell)bindable;
        var isCellEnabled = (bool)newValue;

        // The switch shows the real state when the cell is enabled or ShowToggleOnDisable is set;
        // otherwise it is forced off.
        ctrl.CellSwitch.IsToggled = (isCellEnabled || ctrl.ShowToggleOnDisable) ? ctrl.IsCellToggled : false;
        ctrl.CellSwitch.IsEnabled = isCellEnabled;

        // For example, disabling with highlighting on gives a Concrete background and leaves the
        // title colours alone.
        if (ctrl.HighlightDisabledView)
        {
            ctrl.BackgroundColor = isCellEnabled ? StyleHelper.White : StyleHelper.Concrete;
            return;
        }

        ctrl.TitleLabel.TextColor = isCellEnabled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor;
        ctrl.TitleWithDetailLabel.TextColor = ctrl.TitleLabel.TextColor;
    }

    private static void OnHighlightDisabledViewPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (ListSwitchCell)bindable;
        var highlightDisabledView = (bool)newValue;
        var isCellEnabled = ctrl.IsCellEnabled;

        if (highlightDisabledView)
        {
            ctrl.BackgroundColor = isCellEnabled ? StyleHelper.White : StyleHelper.Concrete;
            return;
        }

        // Resets the background so a Concrete one from an earlier disabled state does not stay.
        ctrl.BackgroundColor = StyleHelper.White;
        ctrl.TitleLabel.TextColor = isCellEnabled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor;
        ctrl.TitleWithDetailLabel.TextColor = ctrl.TitleLabel.TextColor;
    }

    static void OnColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is ListSwitchCell cell && newValue is Color color)
            cell.CellSwitch.OnColor = color;
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (ListSwitchCell)bindable;
        ctrl.TitleLabel.Text = (string)newValue;
    }

    protected override void OnTitleTextColorChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var ctrl = (ListSwitchCell)bindable;
        ctrl.TitleLabel.TextColor = (Color)newvalue;
        ctrl.TitleWithDetailLabel.TextColor = ctrl.TitleLabel.TextColor;
    }

    static void IsToggledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (ListSwitchCell)bindable;
        bool shownValue = false;
        // Example: with the switch disabled, ShowToggleOnDisable off and a new value of true, the
        // switch shows false and listeners receive false.
        if (ctrl.ShowToggleOnDisable)
        {
            shownValue = (bool)newValue;
        }
        else
        {
            shownValue = ctrl.CellSwitch.IsEnabled ? (bool)newValue : false;
        }

        // The flag is held around the write so CellSwitch_OnToggled returns early instead of
        // writing IsCellToggled again.
        ctrl._selfToggle = true;
        ctrl.CellSwitch.IsToggled = shownValue;
        ctrl._selfToggle = false;

        ctrl.OnCellToggled(shownValue);
    }

    static void ShowToggleOnDisablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (ListSwitchCell)bindable;
        bool isToggled = (bool)newValue;

        // This sets the switch from the flag alone, whatever IsCellEnabled is.
        ctrl.CellSwitch.IsToggled = isToggled ? ctrl.IsCellToggled : false;
    }

    public void CellSwitch_OnToggled(object sender, ToggledEventArgs e)
    {
        // If we're not listening for changes, bail out.  This prevents events from happening in some
        // cases where we change the toggled status on the fly.
        if (_selfToggle == true)
        {
            return;
        }

        // Flips on a disabled cell are not stored.
        if (this.IsCellEnabled == false)
            return;

        // Copies the switch state into IsCellToggled, which stores it and raises CellToggleChanged
        // through IsToggledPropertyChanged.
        _selfToggle = true;
        this.IsCellToggled = CellSwitch.IsToggled;
        _selfToggle = false;
    }
}
