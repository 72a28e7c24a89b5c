/*
 * Draws a small rounded badge whose single centered label shows the Text, FontSize and TextColor
 * set on the badge. The constructor sets the shape and transparent stroke, then builds the label
 * once and binds it back to these properties, so any later change to them updates the label.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls.Shapes;

namespace JalneTia.Common.Pages.Common.Controls;

public class BadgeView : Border
{
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
        nameof(FontSize),
        typeof(double),
        typeof(BadgeView),
        defaultValue: 14d,
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        nameof(TextColor),
        typeof(Color),
        typeof(BadgeView),
        defaultValue: StyleHelper.TextColor,
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text),
        typeof(string),
        typeof(BadgeView),
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

	[TypeConverter(typeof(FontSizeConverter))]
	public double FontSize
	{
		get => (double)GetValue(FontSizeProperty);
		set => SetValue(FontSizeProperty, value);
	}

	public Color TextColor
	{
		get => (Color)GetValue(TextColorProperty);
		set => SetValue(TextColorProperty, value);
	}

	public string Text
	{
		get => (string)GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	public BadgeView()
	{
        // Two-value Thickness: 10 on the left and right, 5 on the top and bottom.
        Padding = new Thickness(10,5);
		StrokeShape = new RoundRectangle
		{
			CornerRadius = 6
		};
		Stroke = Brush.Transparent;
		Content = RenderContent();
	}

	/// <summary>
	/// Each binding uses this control as its source rather than the inherited BindingContext, so
	/// the label follows the badge's own properties whatever context the badge sits in.
	/// </summary>
	View RenderContent() =>
        new Label()
		.Center().TextCenter()
        .AutomationId("BadgeLabel")
		.Bind(
    		Label.FontSizeProperty,
			nameof(FontSize),
			source: this
        )
		.Bind(
    		Label.TextColorProperty,
			nameof(TextColor),
			source: this
        )
		.Bind(
    		Label.TextProperty,
			nameof(Text),
			source: this
        );
}
