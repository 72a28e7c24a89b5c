/*
 * Displays one job as a list row: text lines and a status badge stack in a left column, followed
 * by an appointment detail column and a timer icon column. Both extra columns span every row. Each
 * shown value is a bindable property of the view that the controls built in the constructor follow
 * through bindings. The icon's visibility comes directly from a boolean property, while the badge
 * derives its text, colors and visibility from a single object property.
 */
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Jobs;

using CommunityToolkit.Maui.Markup;

public class JobListItemView : BaseListItemEntityView
{
    /// <summary>
    /// String properties are registered without a default, so unset values read as null until a
    /// binding or setter supplies one.
    /// </summary>
    public static BindableProperty JobNumberProperty = BindableProperty.Create(nameof(JobNumber), typeof(string), typeof(JobListItemView));

    public string JobNumber
    {
        get => (string)GetValue(JobNumberProperty);
        set => SetValue(JobNumberProperty, value);
    }

    public static BindableProperty CustomerInfoProperty = BindableProperty.Create(nameof(CustomerInfo), typeof(string), typeof(JobListItemView));

    public string CustomerInfo
    {
        get => (string)GetValue(CustomerInfoProperty);
        set => SetValue(CustomerInfoProperty, value);
    }

    public static BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(JobListItemView));

    public string Detail
    {
        get => (string)GetValue(DetailProperty);
        set => SetValue(DetailProperty, value);
    }

    public static BindableProperty QuickAppointmentDetailProperty = BindableProperty.Create(nameof(QuickAppointmentDetail), typeof(string), typeof(JobListItemView));

    public string QuickAppointmentDetail
    {
        get => (string)GetValue(QuickAppointmentDetailProperty);
        set => SetValue(QuickAppointmentDetailProperty, value);
    }

    /// <summary>
    /// The bool property has no explicit default, so it starts false and the timer icon stays
    /// hidden until this is set true.
    /// </summary>
    public static BindableProperty IsJobTimerRunningProperty = BindableProperty.Create(nameof(IsJobTimerRunning), typeof(bool), typeof(JobListItemView));
    
    public bool IsJobTimerRunning
    {
        get => (bool)GetValue(IsJobTimerRunningProperty);
        set => SetValue(IsJobTimerRunningProperty, value);
    }

    /// <summary>
    /// The badge bindings watch this whole property, so replacing the object refreshes the badge
    /// but changing fields inside it does not.
    /// </summary>
    public static BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(JobListItemView));

    public StatusBadgeProperties StatusBadgeProperties
    {
        get => (StatusBadgeProperties)GetValue(StatusBadgePropertiesProperty);
        set => SetValue(StatusBadgePropertiesProperty, value);
    }

    /// <summary>
    /// The layout is built once and assigned to the inherited ItemContent; values reach the
    /// controls afterwards through bindings.
    /// </summary>
    public JobListItemView()
    {
        ItemContent = RenderContent();
    }

    View RenderContent()
    {
        // Column 0 is Star and gets whatever width the two Auto columns leave. When the timer icon
        // is hidden, its Auto column can shrink, giving that width back to the text.
        var grid = new Grid
        {
            ColumnDefinitions = GridRowsColumns.Columns.Define(GridLength.Star,
                                                               GridLength.Auto,
                                                               GridLength.Auto),
            RowDefinitions = GridRowsColumns.Rows.Define(GridLength.Auto,
                                                         GridLength.Auto,
                                                         GridLength.Auto,
                                                         GridLength.Auto)
        };

        grid.Add(RenderJobNumberView()
            .Column(0)
            .Row(0));

        grid.Add(RenderCustomerInfoView()
            .Column(0)
            .Row(1));

        grid.Add(RenderDetailView()
            .Column(0)
            .Row(2));

        grid.Add(RenderBadgeView()
            .Column(0)
            .Row(3));

        // Spanning all four rows with vertical centering keeps the appointment detail beside the
        // middle of the text block. Its 16 left margin separates it from the text column.
        grid.Add(RenderQuickAppointmentDetailView()
            .Column(1)
            .Row(0)
            .RowSpan(4));
        
        // The icon sits in its own last column so that showing or hiding it does not move the
        // appointment detail out of column 1.
        grid.Add(RenderJobTimerIcon()
            .Column(2)
            .Row(0)
            .RowSpan(4));

        return grid;
    }

    View RenderJobNumberView()
    {
        return RenderLabel(JobNumberProperty, 1, "TitleLabel")
        .FontSize(17)
        .TextColor(StyleHelper.TextColor)
        .Margins(0, 10, 0, 0);
    }

    View RenderCustomerInfoView()
    {
        return RenderLabel(CustomerInfoProperty, 1, "SubtitleLabel")
        .FontSize(17)
        .TextColor(StyleHelper.TextColor)
        .Margins(0, 10, 0, 0);
    }

    View RenderDetailView()
    {
        return RenderLabel(DetailProperty, 4, "DetailLabel")
        .FontSize(15)
        .TextColor(StyleHelper.DetailTextColor)
        .Margins(0, 10, 0, 0);
    }

    View RenderQuickAppointmentDetailView()
    {
        return RenderLabel(QuickAppointmentDetailProperty, 1, "CountLabel")
        .CenterVertical()
        .FontSize(15)
        .TextColor(StyleHelper.CountTextColor)
        .Margins(16, 0, 0, 0);
    }

    View RenderJobTimerIcon()
    {
        // The icon is given a fixed 30 glyph size and its color is set once here rather than
        // bound. Only its visibility changes after construction.
        return new FontImage
        {
            GlyphFontFamily = FontImageSourceType.FontAwesomeLight,
            Glyph = "⏱",
            GlyphColor = StyleHelper.Laser,
            GlyphSize = 30
        }.CenterVertical()
        .Margins(16, 0, 0, 0)
        .Bind(IsVisibleProperty,
              source: this,
              path: nameof(IsJobTimerRunning));
    }

    View RenderBadgeView()
    {
        // The badge is aligned to the start so it keeps its own width instead of stretching across
        // column 0. A null StatusBadgeProperties hides it, and the converters then fall back to
        // null text, the standard text color and a transparent background.
        return new BadgeView()
            .Start()
            .Margins(0, 10, 0, 0)
            .Bind(BadgeView.TextProperty,
                  source: this,
                  path: $"{nameof(StatusBadgeProperties)}",
                  convert: (StatusBadgeProperties property) => property?.Text)
            .Bind(BadgeView.TextColorProperty,
                  source: this,
                  path: $"{nameof(StatusBadgeProperties)}",
                  convert: (StatusBadgeProperties property) => property?.TextColor ?? StyleHelper.TextColor)
            .Bind(BackgroundColorProperty,
                  source: this,
                  path: $"{nameof(StatusBadgeProperties)}",
                  convert: (StatusBadgeProperties property) => property?.Color ?? Colors.Transparent)
            .Bind(IsVisibleProperty,
                  source: this,
                  path: $"{nameof(StatusBadgeProperties)}",
                  convert: (StatusBadgeProperties property) => property != null);
    }
}
