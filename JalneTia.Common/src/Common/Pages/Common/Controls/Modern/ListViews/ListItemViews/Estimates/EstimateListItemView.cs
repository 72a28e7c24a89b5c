/*
 * Builds a list row for an estimate as a two-column grid. The left column stacks the estimate
 * number, customer info, sent status, description and a status badge, and the total sits on the
 * right. Each value is a bindable property on this view that its label or badge binds to. The
 * constructor builds the grid once and stores it in the inherited ItemContent, and later property
 * sets update the row in place.
 */
using CommunityToolkit.Maui.Markup;

using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

using static CommunityToolkit.Maui.Markup.GridRowsColumns;


namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Estimates;

using BindingMode = Microsoft.Maui.Controls.BindingMode;


public class EstimateListItemView : BaseListItemEntityView
{
	/// <summary>
	/// Each string property defaults to null and is read and written only through GetValue and
	/// SetValue, so bindings and direct sets share one stored value.
	/// </summary>
	public static BindableProperty EstimateNumberProperty = BindableProperty.Create(nameof(EstimateNumber), typeof(string), typeof(EstimateListItemView), null);
	public string EstimateNumber
	{
		get => (string)GetValue(EstimateNumberProperty);
		set => SetValue(EstimateNumberProperty, value);
	}

	public static BindableProperty CustomerInfoProperty = BindableProperty.Create(
		nameof(CustomerInfo), typeof(string), typeof(EstimateListItemView), null);
	public string CustomerInfo
	{
		get => (string)GetValue(CustomerInfoProperty);
		set => SetValue(CustomerInfoProperty, value);
	}

	public static BindableProperty SentStatusProperty = BindableProperty.Create(
		nameof(SentStatus), typeof(string), typeof(EstimateListItemView), null);
	public string SentStatus
	{
		get => (string)GetValue(SentStatusProperty);
		set => SetValue(SentStatusProperty, value);
	}

	public static BindableProperty DescriptionProperty = BindableProperty.Create(
		nameof(Description), typeof(string), typeof(EstimateListItemView), null);
	public string Description
	{
		get => (string)GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	public static BindableProperty TotalProperty = BindableProperty.Create(
		nameof(Total), typeof(string), typeof(EstimateListItemView), null);
	public string Total
	{
		get => (string)GetValue(TotalProperty);
		set => SetValue(TotalProperty, value);
	}

	/// <summary>
	/// No default value is given, so it starts as null, which hides the badge until an object is
	/// assigned.
	/// </summary>
	public static BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(
		nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(EstimateListItemView), defaultBindingMode: BindingMode.OneWay);
	public StatusBadgeProperties StatusBadgeProperties
	{
		get => (StatusBadgeProperties)GetValue(StatusBadgePropertiesProperty);
		set => SetValue(StatusBadgePropertiesProperty, value);
	}

	public EstimateListItemView()
	{
		ItemContent = RenderContent();
	}

	/// <summary>
	/// The Auto column is sized by the total label alone, since it is the only child placed there,
	/// and the Star column takes whatever width remains. With RowSpan(5) the total covers all five
	/// rows, so CenterVertical places it at the middle of the whole item rather than beside the
	/// estimate number.
	/// </summary>
	View RenderContent() => new Grid
	{
		ColumnDefinitions = Columns.Define(Star, Auto),
		RowDefinitions = Rows.Define(Auto, Auto, Auto, Auto, Auto),
		Children =
		{
			RenderEstimateNumberView().Column(0).Row(0),
			RenderCustomerInfoView().Column(0).Row(1),
			RenderSentStatusView().Column(0).Row(2),
			RenderDescriptionView().Column(0).Row(3),
			RenderBadgeView().Column(0).Row(4),
			RenderTotalView().Column(1).Row(0).RowSpan(5)
		}
	};

	/// <summary>
	/// Margins are left 0, top 10, right 0 and bottom 0, giving each stacked row 10 units of space
	/// above it.
	/// </summary>
	View RenderEstimateNumberView() => RenderLabel(EstimateNumberProperty, 1, "TitleLabel")
				.FontSize(17)
				.TextColor(StyleHelper.TextColor)
				.Margins(0, 10, right: 0, 0);

	View RenderCustomerInfoView() => RenderLabel(CustomerInfoProperty, 1, "SubtitleLabel")
				.FontSize(17)
				.TextColor(StyleHelper.TextColor)
				.Margins(0, 10, right: 0, 0);
	View RenderSentStatusView() => RenderLabel(SentStatusProperty, 4, "DetailLabel")
				.FontSize(15)
				.TextColor(StyleHelper.DetailTextColor)
				.Margins(0, 10, right: 0, 0);

	View RenderDescriptionView() => RenderLabel(DescriptionProperty, 4, "ExtraDetailLabel")
				.FontSize(15)
				.TextColor(StyleHelper.DetailTextColor)
				.Margins(0, 10, right: 0, 0);
	/// <summary>
	/// The left margin of 16 keeps the total apart from the text column, and it has no top margin
	/// because it is not stacked under another row.
	/// </summary>
	View RenderTotalView() => RenderLabel(TotalProperty, 1, "CountLabel")
				.CenterVertical()
				.FontSize(15)
				.TextColor(StyleHelper.CountTextColor)
				.Margins(left: 16, top: 0, right: 0, 0);

	/// <summary>
	/// All four bindings read StatusBadgeProperties from this view, so they re-run only when that
	/// property is set to a new object. With null, the badge is hidden, its text is null, its text
	/// color is StyleHelper.TextColor and its background is transparent.
	/// </summary>
	View RenderBadgeView() => new BadgeView() { }
				.Start()
				.Margins(0, 10, right: 0, 0)
				.Bind(BadgeView.TextProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property?.Text, source: this)
				.Bind(BadgeView.TextColorProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property?.TextColor ?? StyleHelper.TextColor, source: this)
				.Bind(IsVisibleProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property is not null, source: this)
				.Bind(BackgroundColorProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property?.Color ?? Colors.Transparent, source: this);
}
