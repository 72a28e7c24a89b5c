/*
 * A StackLayout control that shows a hint text in its InfoText label. Its Text and TextColor
 * bindable properties copy each new value straight into that label through their change callbacks.
 * The constructor builds the XAML first and then applies the defaults, because InfoText only
 * exists after InitializeComponent.
 */
namespace JalneTia;

public partial class ListSubtleHint : StackLayout
{
	public ListSubtleHint()
	{
		this.InitializeComponent();

        this.SetupDefaults();
	}

    /// <summary>
    /// The default is null, so the label keeps its XAML text until Text is first set.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ListSubtleHint),
                null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: TextChanged);

    public string Text
    {
        get => (string)this.GetValue(TextProperty);
        set => this.SetValue(TextProperty, value);
    }

    private void SetupDefaults()
    {
        // Change callbacks do not run for a property's default value, so the default TextColor
        // (StyleHelper.Zinc) is copied into the label by hand here.
        this.InfoText.TextColor = TextColor;
        this.HorizontalOptions = LayoutOptions.Fill;
        this.VerticalOptions = LayoutOptions.Start;
    }

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ListSubtleHint),
                StyleHelper.Zinc, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: TextColorChanged);

    public Color TextColor
    {
        get => (Color)this.GetValue(TextColorProperty);
        set => this.SetValue(TextColorProperty, value);
    }

    static void TextChanged(BindableObject bindable, object value, object newValue)
    {
        var ctrl = bindable as ListSubtleHint;
        ctrl.InfoText.Text = (string)newValue;
    }

    static void TextColorChanged(BindableObject bindable, object value, object newValue)
    {
        var ctrl = bindable as ListSubtleHint;
        ctrl.InfoText.TextColor = (Color)newValue;
    }

    private static void FrameBackgroundColorChanged(BindableObject bindable, object value, object newValue)
    {
        var ctrl = bindable as ListSubtleHint;
        ctrl.BackgroundColor = (Color)newValue;
    }
}
