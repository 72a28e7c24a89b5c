/*
 * Builds one row of a supplier-invoice list in the same two-column layout as the purchase-order
 * row, but with three left-hand rows: invoice number, supplier name and a status badge. The total
 * is centred on the right. The constructor builds the grid once for the base view's ItemContent
 * and enables the bottom border. After that, the shown code changes what the row displays only
 * through the four bindable properties, which are handed to RenderLabel or used as binding paths.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Purchases;

public class SupplierInvoiceListItemView : BaseListItemEntityView
{
	public static BindableProperty InvoiceNumberProperty = BindableProperty.Create(nameof(InvoiceNumber), typeof(string), typeof(SupplierInvoiceListItemView));
	public static BindableProperty SupplierNameProperty = BindableProperty.Create(nameof(SupplierName), typeof(string), typeof(SupplierInvoiceListItemView));
	public static BindableProperty TotalProperty = BindableProperty.Create(nameof(Total), typeof(string), typeof(SupplierInvoiceListItemView));
	/// <summary>
	/// A single object holds the badge text and colours, so one property change refreshes every
	/// badge binding together.
	/// </summary>
	public static BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(SupplierInvoiceListItemView));

	public string InvoiceNumber
	{
		get => (string)GetValue(InvoiceNumberProperty);
		set => SetValue(InvoiceNumberProperty, value);
	}

	public string SupplierName
	{
		get => (string)GetValue(SupplierNameProperty);
		set => SetValue(SupplierNameProperty, value);
	}

	public string Total
	{
		get => (string)GetValue(TotalProperty);
		set => SetValue(TotalProperty, value);
	}

	public StatusBadgeProperties StatusBadgeProperties
	{
		get => (StatusBadgeProperties)GetValue(StatusBadgePropertiesProperty);
		set => SetValue(StatusBadgePropertiesProperty, value);
	}

	public SupplierInvoiceListItemView()
	{
		// The static property fields that RenderContent reads are already initialized when an
		// instance is constructed.
		ItemContent = RenderContent();

        ShowBottomBorder = true;
    }

    private View RenderContent()
	{
        // Three Auto rows here against a RowSpan of 3 on the total keep it centred beside the
        // whole stack. Adding or removing a left-hand row means changing both numbers.
        return new Grid
        {
            ColumnDefinitions = Columns.Define(Star, Auto),
            RowDefinitions = Rows.Define(Auto, Auto, Auto),
            Children =
            {
                RenderInvoiceNumberView()
                    .Column(0)
                    .Row(0),
                RenderSupplierNameView()
                    .Column(0)
                    .Row(1),
                RenderBadgeView()
                    .Column(0)
                    .Row(2),
                RenderTotalView()
                    .Column(1)
                    .Row(0)
                    .RowSpan(3)
            }
        };
    }

    private View RenderInvoiceNumberView()
    {
        return RenderLabel(InvoiceNumberProperty, 1, "TitleLabel")
            .FontSize(17)
            .TextColor(StyleHelper.TextColor)
            .Margins(top: 10);
    }

    private View RenderSupplierNameView()
    {
        return RenderLabel(SupplierNameProperty, 1, "SubtitleLabel")
            .FontSize(17)
            .TextColor(StyleHelper.TextColor)
            .Margins(top: 10);
    }

    private View RenderTotalView()
    {
        // The left margin of 16 separates the total from the Star column, which shrinks to give
        // the Auto column the total's full width.
        return RenderLabel(TotalProperty, 1, "CountLabel")
            .CenterVertical()
            .FontSize(15)
            .TextColor(StyleHelper.CountTextColor)
            .Margins(left: 16);
    }

    private View RenderBadgeView()
    {
        // Start stops the badge from stretching across the column. When StatusBadgeProperties is
        // null, the converters give null text, StyleHelper.TextColor, a transparent background and
        // IsVisible false, so the badge disappears and its row takes no height.
        return new BadgeView()
            .Start()
            .Margins(top: 10)
            .Bind(BadgeView.TextProperty,
                convert: (StatusBadgeProperties property) => property?.Text,
                source: this,
                path: StatusBadgePropertiesProperty.PropertyName)
            .Bind(BadgeView.TextColorProperty,
                convert: (StatusBadgeProperties property) => property?.TextColor ?? StyleHelper.TextColor,
                source: this,
                path: StatusBadgePropertiesProperty.PropertyName)
            .Bind(BadgeView.BackgroundColorProperty,
                convert: (StatusBadgeProperties property) => property?.Color ?? Colors.Transparent,
                source: this,
                path: StatusBadgePropertiesProperty.PropertyName)
            .Bind(IsVisibleProperty,
                convert: (StatusBadgeProperties property) => property is not null,
                source: this,
                path: StatusBadgePropertiesProperty.PropertyName);
    }
}
