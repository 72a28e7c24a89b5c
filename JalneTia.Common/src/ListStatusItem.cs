/*
 * Lays out a two-row grid: the title over the detail text in a star-width column, and a status
 * badge in an auto-width column spanning both rows. Each bindable property pushes its new value
 * straight into its label or badge through its change callback. The badge is hidden unless its
 * properties carry text.
 */
namespace JalneTia;

/// <summary>
/// Map list row: the title (in TitleColor) over the detail text, with a status badge on the
/// right when StatusBadgeProperties is set. Key holds the id of the row's item.
/// </summary>
public class ListStatusItem : Grid
{
    /// <summary>
    /// Has no change callback and is not shown; it only carries a value along with the row.
    /// </summary>
    public static readonly BindableProperty KeyProperty = BindableProperty.Create(nameof(Key), typeof(object), typeof(ListStatusItem));
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ListStatusItem), propertyChanged: (b, o, n) => ((ListStatusItem)b).TitleLabel.Text = (string)n);
    /// <summary>
    /// A change callback does not run for the default value, so TitleLabel sets the same starting
    /// colour itself.
    /// </summary>
    public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(ListStatusItem), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((ListStatusItem)b).TitleLabel.TextColor = (Color)n);
    public static readonly BindableProperty DetailTextProperty = BindableProperty.Create(nameof(DetailText), typeof(string), typeof(ListStatusItem), propertyChanged: (b, o, n) => ((ListStatusItem)b).DetailLabel.Text = (string)n);
    /// <summary>
    /// Setting null hides the badge.
    /// </summary>
    public static readonly BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(ListStatusItem), propertyChanged: (b, o, n) => ((ListStatusItem)b).OnStatusBadgePropertiesChanged((StatusBadgeProperties)n));

    private readonly Label TitleLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = StyleHelper.TextColor };
    private readonly Label DetailLabel = new Label { TextColor = StyleHelper.TextColor };
    private readonly StatusBadge Badge = new StatusBadge { VerticalOptions = LayoutOptions.Center };

    public ListStatusItem()
    {
        Padding = new Thickness(12, 8);
        ColumnSpacing = 8;
        // The star column takes the width the badge leaves, so long titles wrap before reaching
        // the badge.
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
        RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));
        this.Add(TitleLabel, 0, 0);
        this.Add(DetailLabel, 0, 1);
        this.Add(Badge, 1, 0);
        // Spanning both rows centres the badge against the title and the detail together.
        SetRowSpan((BindableObject)Badge, 2);
    }

    public object Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public Color TitleColor
    {
        get => (Color)GetValue(TitleColorProperty);
        set => SetValue(TitleColorProperty, value);
    }

    public string DetailText
    {
        get => (string)GetValue(DetailTextProperty);
        set => SetValue(DetailTextProperty, value);
    }

    public StatusBadgeProperties StatusBadgeProperties
    {
        get => (StatusBadgeProperties)GetValue(StatusBadgePropertiesProperty);
        set => SetValue(StatusBadgePropertiesProperty, value);
    }

    private void OnStatusBadgePropertiesChanged(StatusBadgeProperties properties)
    {
        Badge.BadgeProperties = properties;
        // The badge gets the new properties even when it is hidden, and stays hidden for null
        // properties or empty text.
        Badge.IsVisible = !string.IsNullOrEmpty(properties?.Text);
    }
}
