/*
 * Builds one row of a purchase-order list as a two-column grid. The left column stacks the order
 * number, supplier name, description, sent status and a status badge, and the total sits on the
 * right beside all of them. The constructor builds the grid once, hands it to the base view's
 * ItemContent and turns on the bottom border. After that, the shown code changes what the row
 * displays only through the six bindable properties, whose fields are passed to RenderLabel or
 * used as binding paths.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Purchases;

public class PurchaseOrderListItemView : BaseListItemEntityView
{
	/// <summary>
	/// Each field's name comes from nameof on its wrapper property, so renaming a wrapper keeps the
	/// registered name and the badge binding paths in step.
	/// </summary>
	public static BindableProperty PurchaseOrderNumberProperty = BindableProperty.Create(nameof(PurchaseOrderNumber), typeof(string), typeof(PurchaseOrderListItemView));
	public static BindableProperty SupplierNameProperty = BindableProperty.Create(nameof(SupplierName), typeof(string), typeof(PurchaseOrderListItemView));
	public static BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(PurchaseOrderListItemView));
	public static BindableProperty SentStatusProperty = BindableProperty.Create(nameof(SentStatus), typeof(string), typeof(PurchaseOrderListItemView));
	public static BindableProperty TotalProperty = BindableProperty.Create(nameof(Total), typeof(string), typeof(PurchaseOrderListItemView));
	/// <summary>
	/// One object carries the badge text and both colours, so all four badge bindings update from a
	/// single property change.
	/// </summary>
	public static BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(PurchaseOrderListItemView));

	public string PurchaseOrderNumber
	{
		get => (string)GetValue(PurchaseOrderNumberProperty);
		set => SetValue(PurchaseOrderNumberProperty, value);
	}

	public string SupplierName
	{
		get => (string)GetValue(SupplierNameProperty);
		set => SetValue(SupplierNameProperty, value);
	}

	public string Description
	{
		get => (string)GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	public string SentStatus
	{
		get => (string)GetValue(SentStatusProperty);
		set => SetValue(SentStatusProperty, value);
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

	public PurchaseOrderListItemView()
	{
		// RenderContent can use the property fields here because static fields are initialized
		// before any instance constructor runs.
		ItemContent = RenderContent();

        ShowBottomBorder = true;
    }

    private View RenderContent()
	{
        // Column 0 is Star, so the text stack takes whatever width is left after the Auto column
        // has sized itself to the total. The RowSpan of 5 must match the five row definitions so
        // the total is centred against the whole stack; adding a row means raising both.
        return new Grid
        {
            ColumnDefinitions = Columns.Define(Star, Auto),
            RowDefinitions = Rows.Define(Auto, Auto, Auto, Auto, Auto),
            Children =
            {
                RenderPurchaseOrderNumberView()
                    .Column(0)
                    .Row(0),
                RenderSupplierNameView()
                    .Column(0)
                    .Row(1),
                RenderDescriptionView()
                    .Column(0)
                    .Row(2),
                RenderSentStatusView()
                    .Column(0)
                    .Row(3),
                RenderBadgeView()
                    .Column(0)
                    .Row(4),
                RenderTotalView()
                    .Column(1)
                    .Row(0)
                    .RowSpan(5)
            }
        };
    }

    private View RenderPurchaseOrderNumberView()
    {
        return RenderLabel(PurchaseOrderNumberProperty, 1, "TitleLabel")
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

    private View RenderDescriptionView()
    {
        // Description and sent status use 15 points and the detail colour, which sets them apart
        // from the 17-point title and supplier rows above.
        return RenderLabel(DescriptionProperty, 4, "DetailLabel")
            .FontSize(15)
            .TextColor(StyleHelper.DetailTextColor)
            .Margins(top: 10);
    }

    private View RenderSentStatusView()
    {
        return RenderLabel(SentStatusProperty, 4, "ExtraDetailLabel")
            .FontSize(15)
            .TextColor(StyleHelper.DetailTextColor)
            .Margins(top: 10);
    }

    private View RenderTotalView()
    {
        // CenterVertical together with the grid's RowSpan centres the total in the full height of
        // the left stack. The left margin of 16 keeps it clear of the text column.
        return RenderLabel(TotalProperty, 1, "CountLabel")
            .CenterVertical()
            .FontSize(15)
            .TextColor(StyleHelper.CountTextColor)
            .Margins(left: 16);
    }

    private View RenderBadgeView()
    {
        // Start keeps the badge at its natural width on the left instead of stretching across
        // column 0. Every converter accepts a null StatusBadgeProperties: text becomes null, text
        // colour falls back to StyleHelper.TextColor, background becomes transparent and IsVisible
        // is false, so clearing the property hides the badge.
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
