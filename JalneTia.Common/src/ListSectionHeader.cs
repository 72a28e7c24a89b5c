/*
 * A fixed-height grid that shows a bound title and, when enabled, an icon whose glyph follows
 * whether the section's elements are visible. Three bindable properties feed the children through
 * bindings whose source is the header itself, so setting them updates the label text, the icon's
 * visibility and its glyph with no further code. The header never changes IsElementsVisible
 * itself; whoever hosts it must set that value.
 */
using CommunityToolkit.Maui.Markup;

namespace JalneTia;

public class ListSectionHeader : Grid
{
    /// <summary>
    /// Applied as HeightRequest in the constructor; with the vertical padding of 5 on each side, 30
    /// units remain for the label and icon.
    /// </summary>
    public const int HeaderHeight = 40;

    public static readonly BindableProperty TitleTextProperty =
        BindableProperty.Create(
            propertyName: nameof(TitleText),
            returnType: typeof(string),
            declaringType: typeof(ListSectionHeader));

    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    /// <summary>
    /// Defaults to false, so the icon stays hidden unless a caller sets this to true.
    /// </summary>
    public static readonly BindableProperty HidableSectionElementsProperty =
        BindableProperty.Create(
            propertyName: nameof(HidableSectionElements),
            returnType: typeof(bool),
            declaringType: typeof(ListSectionHeader),
            defaultValue: false);

    public bool HidableSectionElements
    {
        get => (bool)GetValue(HidableSectionElementsProperty);
        set => SetValue(HidableSectionElementsProperty, value);
    }

    /// <summary>
    /// Defaults to true; within this class it only chooses the icon's glyph and hides nothing by
    /// itself.
    /// </summary>
    public static readonly BindableProperty IsElementsVisibleProperty =
        BindableProperty.Create(
            propertyName: nameof(IsElementsVisible),
            returnType: typeof(bool),
            declaringType: typeof(ListSectionHeader),
            defaultValue: true);

    public bool IsElementsVisible
    {
        get => (bool)GetValue(IsElementsVisibleProperty);
        set => SetValue(IsElementsVisibleProperty, value);
    }

    public ListSectionHeader()
    {
        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Start;
        BackgroundColor = StyleHelper.Aluminium;
        HeightRequest = HeaderHeight;
        Padding = new Thickness(12, 5);

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition(GridLength.Star),
            new ColumnDefinition(GridLength.Auto)
        };
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition(GridLength.Star)
        };

        // The binding uses source: this, so the label reads TitleText from the header rather than
        // from the inherited BindingContext.
        Children.Add(new Label()
            .FillHorizontal()
            .CenterVertical()
            .Column(0)
            .Row(0)
            .FontSize(14)
            .TextColor(StyleHelper.Coal)
            .Bind(Label.TextProperty, nameof(TitleText), source: this));

        // The icon shares column 0 with the label and is aligned to its end, so it sits at the
        // right of the title; InputTransparent lets touches pass through it. The converter picks
        // the first glyph when IsElementsVisible is false and the second when it is true; both use
        // the same font family, size 12 and colour.
        Children.Add(new Image() { InputTransparent = true }
            .End()
            .CenterVertical()
            .Column(0)
            .Row(0)
            .Bind(Image.IsVisibleProperty, nameof(HidableSectionElements), source: this)
            .Bind(Image.SourceProperty, nameof(IsElementsVisible), source: this,
            convert:(bool isElementVisible)
            => !isElementVisible
            ? new FontSource()
            {
                Glyph = "\uF078",
                GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
                GlyphSize = 12,
                GlyphColor = StyleHelper.Blueprint
            }
            : new FontSource()
            {
                Glyph = "\uF077",
                GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
                GlyphSize = 12,
                GlyphColor = StyleHelper.Blueprint
            }));
    }
}
