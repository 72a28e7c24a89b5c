namespace JalneTia;

/// <summary>
/// Check box whose state is Value, so pages bind it two-way to a flag; a tap changes Value and a
/// new Value ticks or clears the box.
/// </summary>
public class CheckBox : Microsoft.Maui.Controls.CheckBox
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(bool), typeof(CheckBox), false, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckBox)b).IsChecked = (bool)n);

    public CheckBox()
    {
        CheckedChanged += (s, e) => Value = e.Value;
    }

    public bool Value
    {
        get => (bool)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }
}
