/*
 * A row for a list, built as a three-column grid: a stack of title, subtitle and detail labels in
 * the star column, a count label in the first auto column and a "≡" move handle in the last. The
 * text and visibility properties copy their new values straight onto the matching label in their
 * change callbacks. EditMode and Count both go through Refresh instead, because the count's
 * visibility depends on both of them. The constructor lays out the columns and then calls Refresh
 * once to set the starting state.
 */
namespace JalneTia;

/// <summary>
/// Row of a service report's item list: title, subtitle and detail lines, each shown when its
/// flag is set, the number of entries on the right, and a move handle in edit mode.
/// </summary>
public class JobServiceReportItemList : Grid
{
    /// <summary>
    /// The callback writes the new text onto the label and nothing reads it back, so the label only
    /// ever shows the last value set through the property.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(JobServiceReportItemList), propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).TitleLabel.Text = (string)n);
    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(JobServiceReportItemList), propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).SubtitleLabel.Text = (string)n);
    public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(JobServiceReportItemList), propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).DetailLabel.Text = (string)n);
    /// <summary>
    /// The visibility flags default to true, which is the label's own default, so nothing is out of
    /// step before the first change even though the callback does not run for default values.
    /// </summary>
    public static readonly BindableProperty TitleVisibleProperty = BindableProperty.Create(nameof(TitleVisible), typeof(bool), typeof(JobServiceReportItemList), true, propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).TitleLabel.IsVisible = (bool)n);
    public static readonly BindableProperty SubtitleVisibleProperty = BindableProperty.Create(nameof(SubtitleVisible), typeof(bool), typeof(JobServiceReportItemList), true, propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).SubtitleLabel.IsVisible = (bool)n);
    public static readonly BindableProperty DetailVisibleProperty = BindableProperty.Create(nameof(DetailVisible), typeof(bool), typeof(JobServiceReportItemList), true, propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).DetailLabel.IsVisible = (bool)n);
    /// <summary>
    /// EditMode and Count do not write to a label directly; both recompute the count and handle
    /// visibility in Refresh.
    /// </summary>
    public static readonly BindableProperty EditModeProperty = BindableProperty.Create(nameof(EditMode), typeof(bool), typeof(JobServiceReportItemList), false, propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).Refresh());
    public static readonly BindableProperty CountProperty = BindableProperty.Create(nameof(Count), typeof(string), typeof(JobServiceReportItemList), null, propertyChanged: (b, o, n) => ((JobServiceReportItemList)b).Refresh());

    private readonly Label TitleLabel = new Label { FontSize = 17, TextColor = StyleHelper.TextColor };
    private readonly Label SubtitleLabel = new Label { FontSize = 15, TextColor = StyleHelper.TextColor };
    private readonly Label DetailLabel = new Label { FontSize = 15, TextColor = StyleHelper.DisabledTextColor };
    private readonly Label CountLabel = new Label { FontSize = 15, TextColor = StyleHelper.DisabledTextColor, VerticalOptions = LayoutOptions.Center };
    /// <summary>
    /// The handle starts hidden, and Refresh shows it only in edit mode.
    /// </summary>
    private readonly Label MoveHandle = new Label { Text = "\u2261", FontSize = 20, TextColor = StyleHelper.DisabledTextColor, VerticalOptions = LayoutOptions.Center, IsVisible = false };

    public JobServiceReportItemList()
    {
        Padding = new Thickness(12, 10);
        ColumnSpacing = 8;
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto));
        // The stack goes in column 0 of row 0, so the three labels share the column that takes the
        // width left over by the two auto columns.
        this.Add(new VerticalStackLayout { Children = { TitleLabel, SubtitleLabel, DetailLabel } }, 0);
        this.Add(CountLabel, 1);
        this.Add(MoveHandle, 2);
        // Change callbacks do not run for default values, so without this call the empty count
        // label would stay visible until Count or EditMode first changed.
        Refresh();
    }

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

    public string Subtitle { get => (string)GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }

    public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }

    public bool TitleVisible { get => (bool)GetValue(TitleVisibleProperty); set => SetValue(TitleVisibleProperty, value); }

    public bool SubtitleVisible { get => (bool)GetValue(SubtitleVisibleProperty); set => SetValue(SubtitleVisibleProperty, value); }

    public bool DetailVisible { get => (bool)GetValue(DetailVisibleProperty); set => SetValue(DetailVisibleProperty, value); }

    public bool EditMode { get => (bool)GetValue(EditModeProperty); set => SetValue(EditModeProperty, value); }

    public string Count { get => (string)GetValue(CountProperty); set => SetValue(CountProperty, value); }

    private void Refresh()
    {
        CountLabel.Text = Count;
        // For example, Count "3" with EditMode false shows "3"; turning EditMode on hides it and
        // shows the handle; a null or empty Count is hidden in either mode.
        CountLabel.IsVisible = !EditMode && !string.IsNullOrEmpty(Count);
        MoveHandle.IsVisible = EditMode;
    }
}
