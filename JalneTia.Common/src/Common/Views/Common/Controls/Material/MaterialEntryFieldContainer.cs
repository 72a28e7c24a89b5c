/*
 * Declares the bindable properties shared by the material fields: text colour, placeholder text
 * and colour, and validation text. It builds no visual tree of its own. Derived fields set
 * themselves as BindingContext of their inner controls and bind to these properties by name.
 * ValidationText is two-way by default. Text colour changes are passed to the overridable
 * OnTextColorChanged hook, which does nothing here.
 */
namespace JalneTia.Common.Views.Common.Controls.Material;

using BindingMode = Microsoft.Maui.Controls.BindingMode;

/// <summary>
/// Base of the material input fields: the colours, the placeholder and the validation message
/// they all share. Derived fields lay themselves out in a MaterialEntryLayout bound to these.
/// </summary>
public class MaterialEntryFieldContainer : ContentView
{
    /// <summary>
    /// The callback hands both the old and new colour to the virtual hook. The default is
    /// StyleHelper.TextColor, the same default MaterialEntryLayout uses.
    /// </summary>
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MaterialEntryFieldContainer), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((MaterialEntryFieldContainer)b).OnTextColorChanged(o, n));
    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(MaterialEntryFieldContainer));
    /// <summary>
    /// Gray unless set; derived fields bind their inner control's placeholder colour to this.
    /// </summary>
    public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color), typeof(MaterialEntryFieldContainer), Colors.Gray);
    /// <summary>
    /// TwoWay by default, so a value written to the field can also flow back out to a bound source.
    /// </summary>
    public static readonly BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(MaterialEntryFieldContainer), defaultBindingMode: BindingMode.TwoWay);

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public Color PlaceholderTextColor
    {
        get => (Color)GetValue(PlaceholderTextColorProperty);
        set => SetValue(PlaceholderTextColorProperty, value);
    }

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    /// <summary>
    /// Empty here; a derived class overrides it when a colour change needs more than its bindings.
    /// </summary>
    protected virtual void OnTextColorChanged(object oldValue, object newValue)
    {
    }
}
