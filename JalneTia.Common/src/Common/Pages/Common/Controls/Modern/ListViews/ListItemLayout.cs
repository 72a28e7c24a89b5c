/*
 * Lays a row out as a two-column grid: the star column 0 holds the content and the auto column 1
 * holds the arrow, so the arrow takes only its own width plus margin and the content gets the
 * rest. Each bindable property has a change callback that updates just one piece (the content, the
 * arrow's visibility, the background or the divider's visibility), so the row is never rebuilt as
 * a whole. The arrow and the divider are created once in the constructor and kept for the row's
 * life.
 */
namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews;

/// <summary>
/// Frame of a modern list row: the row's own content (ItemContent) on the left, the accessory arrow
/// on the right, a tinted background while IsSelected and an optional divider line under the row.
/// </summary>
public class ListItemLayout : Grid
{
    /// <summary>
    /// The cast lets null through on either side, and OnItemContentChanged handles the old and new
    /// values separately.
    /// </summary>
    public static readonly BindableProperty ItemContentProperty = BindableProperty.Create(nameof(ItemContent), typeof(View), typeof(ListItemLayout), propertyChanged: (b, o, n) => ((ListItemLayout)b).OnItemContentChanged((View)o, (View)n));
    /// <summary>
    /// Any value other than None shows the same arrow glyph, so the type only switches the arrow on
    /// or off.
    /// </summary>
    public static readonly BindableProperty AccessoryViewTypeProperty = BindableProperty.Create(nameof(AccessoryViewType), typeof(AccessoryViewType), typeof(ListItemLayout), AccessoryViewType.None, propertyChanged: (b, o, n) => ((ListItemLayout)b).UpdateAccessory());
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ListItemLayout), false, propertyChanged: (b, o, n) => ((ListItemLayout)b).UpdateBackground());
    /// <summary>
    /// The callback reaches _bottomBorder directly, and the base constructor creates that field
    /// first, so a subclass may set this property in its own constructor.
    /// </summary>
    public static readonly BindableProperty ShowBottomBorderProperty = BindableProperty.Create(nameof(ShowBottomBorder), typeof(bool), typeof(ListItemLayout), false, propertyChanged: (b, o, n) => ((ListItemLayout)b)._bottomBorder.IsVisible = (bool)n);

    private readonly FontImage _accessoryView;
    private readonly BoxView _bottomBorder;

    public View ItemContent
    {
        get => (View)GetValue(ItemContentProperty);
        set => SetValue(ItemContentProperty, value);
    }

    public AccessoryViewType AccessoryViewType
    {
        get => (AccessoryViewType)GetValue(AccessoryViewTypeProperty);
        set => SetValue(AccessoryViewTypeProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public bool ShowBottomBorder
    {
        get => (bool)GetValue(ShowBottomBorderProperty);
        set => SetValue(ShowBottomBorderProperty, value);
    }

    public ListItemLayout()
    {
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
        // The 10-unit bottom padding is the space that the divider's negative bottom margin
        // reaches back into.
        Padding = new Thickness(16, 0, 16, 10);

        _accessoryView = new FontImage
        {
            GlyphFontFamily = FontImageSourceType.FontAwesomeRegular,
            GlyphSize = 12,
            Glyph = "〉",
            GlyphColor = StyleHelper.Concrete,
            WidthRequest = 12,
            HeightRequest = 12,
            Margin = new Thickness(11, 0, 0, 0),
            VerticalOptions = LayoutOptions.Center,
            IsVisible = false,
        };
        this.Add(_accessoryView, 1, 0);

        // The divider sits under the padding, across the whole row.
        _bottomBorder = new BoxView
        {
            HeightRequest = 1,
            Color = StyleHelper.Aluminium,
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(-16, 0, -16, -10),
            IsVisible = false,
        };
        // The divider is added before any ItemContent, so the content draws above it; spanning
        // both columns lets it also run under the arrow.
        this.Add(_bottomBorder, 0, 0);
        this.SetColumnSpan(_bottomBorder, 2);

        // IsSelected's callback fires only on a change, so without this call the unselected white
        // background would never be applied.
        UpdateBackground();
    }

    private void OnItemContentChanged(View oldContent, View newContent)
    {
        if (oldContent is not null)
        {
            // The old view is removed first, so swapping the content never leaves two views
            // stacked in column 0.
            Children.Remove(oldContent);
        }

        if (newContent is not null)
        {
            this.Add(newContent, 0, 0);
        }
    }

    private void UpdateAccessory() => _accessoryView.IsVisible = AccessoryViewType != AccessoryViewType.None;

    private void UpdateBackground() => BackgroundColor = IsSelected ? StyleHelper.BlueprintTint : StyleHelper.White;
}
