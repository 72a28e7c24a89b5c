/*
 * Displays one invoice as a list row, with text lines and a status badge stacked in a left column
 * and the total in a right column spanning every row. Each shown value is a bindable property of
 * the view, so a list template binds or sets them, and the controls built in the constructor
 * follow those properties through bindings. The grid is built once, so later value changes update
 * the existing controls rather than rebuilding the layout.
 */
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Invoices;

using CommunityToolkit.Maui.Markup;

public class InvoiceListItemView : BaseListItemEntityView
{
    /// <summary>
    /// Registered with no default value, so an unset property reads as null; SetValue raises the
    /// change notification that updates the label bound to it.
    /// </summary>
    public static BindableProperty InvoiceNumberProperty = BindableProperty.Create(nameof(InvoiceNumber), typeof(string), typeof(InvoiceListItemView));

    public string InvoiceNumber
    {
        get => (string)GetValue(InvoiceNumberProperty);
        set => SetValue(InvoiceNumberProperty, value);
    }

    public static BindableProperty CustomerInfoProperty = BindableProperty.Create(nameof(CustomerInfo), typeof(string), typeof(InvoiceListItemView));

    public string CustomerInfo
    {
        get => (string)GetValue(CustomerInfoProperty);
        set => SetValue(CustomerInfoProperty, value);
    }

    public static BindableProperty SentStatusProperty = BindableProperty.Create(nameof(SentStatus), typeof(string), typeof(InvoiceListItemView));

    public string SentStatus
    {
        get => (string)GetValue(SentStatusProperty);
        set => SetValue(SentStatusProperty, value);
    }

    public static BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(InvoiceListItemView));

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public static BindableProperty TotalProperty = BindableProperty.Create(nameof(Total), typeof(string), typeof(InvoiceListItemView));

    public string Total
    {
        get => (string)GetValue(TotalProperty);
        set => SetValue(TotalProperty, value);
    }

    /// <summary>
    /// Carries the badge text, text color and background color as one object. The badge bindings
    /// use this whole property as their path, so they re-run only when a new object is assigned,
    /// not when fields inside the current object change.
    /// </summary>
    public static BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(InvoiceListItemView));

    public StatusBadgeProperties StatusBadgeProperties
    {
        get => (StatusBadgeProperties)GetValue(StatusBadgePropertiesProperty);
        set => SetValue(StatusBadgePropertiesProperty, value);
    }

    /// <summary>
    /// Builds the layout once and hands it to the inherited ItemContent. Nothing here reads the
    /// property values; they reach the labels later through bindings.
    /// </summary>
    public InvoiceListItemView()
    {
        ItemContent = RenderContent();
    }

    View RenderContent()
    {
        // Column 0 is Star and takes the width left after the Auto column fits the total. For
        // example, a 360-wide row with a 60-wide total plus its 16 left margin leaves about 284
        // for the text.
        var grid = new Grid
        {
            ColumnDefinitions = GridRowsColumns.Columns.Define(GridLength.Star,
                                                               GridLength.Auto),
            RowDefinitions = GridRowsColumns.Rows.Define(GridLength.Auto,
                                                         GridLength.Auto,
                                                         GridLength.Auto,
                                                         GridLength.Auto,
                                                         GridLength.Auto)
        };

        grid.Add(RenderInvoiceNumberView()
            .Column(0)
            .Row(0));

        grid.Add(RenderCustomerInfoView()
            .Column(0)
            .Row(1));

        grid.Add(RenderSentStatusView()
            .Column(0)
            .Row(2));

        grid.Add(RenderDescriptionView()
            .Column(0)
            .Row(3));

        grid.Add(RenderBadgeView()
            .Column(0)
            .Row(4));

        // Spanning all five rows with vertical centering keeps the total level with the middle of
        // the text block, whatever its height.
        grid.Add(RenderTotalView()
            .Column(1)
            .Row(0)
            .RowSpan(5));

        return grid;
    }

    View RenderInvoiceNumberView()
    {
        // Title and customer lines use size 17 in the main text color. The second argument is 1
        // here and 4 for the detail lines, and it is passed to RenderLabel unchanged.
        return RenderLabel(InvoiceNumberProperty, 1, "TitleLabel")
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

    View RenderSentStatusView()
    {
        return RenderLabel(SentStatusProperty, 4, "DetailLabel")
        .FontSize(15)
        .TextColor(StyleHelper.DetailTextColor)
        .Margins(0, 10, 0, 0);
    }

    View RenderDescriptionView()
    {
        return RenderLabel(DescriptionProperty, 4, "ExtraDetailLabel")
        .FontSize(15)
        .TextColor(StyleHelper.DetailTextColor)
        .Margins(0, 10, 0, 0);
    }

    View RenderTotalView()
    {
        return RenderLabel(TotalProperty, 1, "CountLabel")
        .CenterVertical()
        .FontSize(15)
        .TextColor(StyleHelper.CountTextColor)
        .Margins(16, 0, 0, 0);
    }

    View RenderBadgeView()
    {
        // The four bindings read the same StatusBadgeProperties value. When it is null the badge
        // is hidden, and the converters fall back to null text, the standard text color and a
        // transparent background.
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
