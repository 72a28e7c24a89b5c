/*
 * A list cell whose selection flag flips on tap, unless the cell is disabled, and is bound
 * two-way. A checkbox image shows the flag's state. Each change of IsSelected, from a tap or from
 * a binding, swaps that image and raises CellToggleChanged with the new value. The other bindable
 * properties push title text, validation text, a required marker and disabled colouring into named
 * child views.
 */
using JalneTia.Common;
using Microsoft.Maui.Controls.Shapes;
using System.Resources;

namespace JalneTia;
public partial class TickableCell : BaseListItem, IValidateView
{
    public TickableCell()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Raised from the IsSelected change callback, so it fires for binding-driven changes as well
    /// as taps.
    /// </summary>
    public event Action<bool>? CellToggleChanged;
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
       nameof(IsSelected),
       typeof(bool),
       typeof(TickableCell),
       defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay,
       propertyChanged: OnIsSelectedPropertyChanged);
    public bool IsSelected {
        get { return (bool)GetValue(IsSelectedProperty); }
        set { SetValue(IsSelectedProperty, value); }
    }

    static BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(ListEntryText), default, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: ValidationTextPropertyChanged);
    public string ValidationText {
        get { return (string)GetValue(ValidationTextProperty); }
        set { SetValue(ValidationTextProperty, value); }
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        //Tapped gesture should still stay independent to the checkbox
        base.OnCellTapped(sender, e);
        // A disabled cell still runs the base tap handling but keeps its selection unchanged.
        if (IsDisabled)
            return;

        // Setting through the bindable property triggers OnIsSelectedPropertyChanged. A flip from
        // false to true shows ActiveCheckbox and raises CellToggleChanged(true).
        IsSelected = !IsSelected;
    }

    void OnCellToggled(bool newValue)
    {
        CellToggleChanged?.Invoke(newValue);
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        (bindable as TickableCell).TitleSpan.Text = (string)newvalue;
    }

    static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        TickableCell cell = (TickableCell)bindable;
        bool newValueBool = (bool)newValue;

        var img = newValueBool ? ImageSourceHelper.ActiveCheckbox : ImageSourceHelper.EmptyCheckbox;
        // The explicit cast throws InvalidCastException if the helper returns anything other than
        // a FileImageSource.
        cell.ItemCheckBox.Source = (FileImageSource)img;
        cell.OnCellToggled(newValueBool);
    }

    static void ValidationTextPropertyChanged(BindableObject bindable, object value, object? newValue)
    {
        (bindable as TickableCell).ErrorBox.ValidationText = (string)newValue;
    }

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object? value, object? newValue)
    {
        (bindable as TickableCell).RequiredField.Text = (bool)newValue ? "*" : string.Empty;
    }

    protected override void OnDisabledStateChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        (bindable as TickableCell).TitleSpan.TextColor = IsDisabled ? DisabledTextColor : TitleTextColor;
    }
}
