using Microsoft.Maui.Controls;

namespace JalneTia.Common.Pages.Common.Controls.Material;

/// <summary>
/// One choice of a MaterialRadioGroup: Key is the value the group selects when it is checked and
/// LabelText the caption beside the circle.
/// </summary>
public class MaterialRadioButton : RadioButton
{
    public static readonly BindableProperty KeyProperty = BindableProperty.Create(nameof(Key), typeof(object), typeof(MaterialRadioButton), propertyChanged: (b, o, n) => ((MaterialRadioButton)b).Value = n);
    public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(MaterialRadioButton), propertyChanged: (b, o, n) => ((MaterialRadioButton)b).Content = n);

    public object Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    public string LabelText
    {
        get => (string)GetValue(LabelTextProperty);
        set => SetValue(LabelTextProperty, value);
    }
}
