/*
 * Builds a list row for an enquiry record: a single-column grid stacks labels for the name,
 * creation time, location and source, followed by a status badge. Each value is a bindable
 * property on this view that its label or badge binds to. The constructor builds the grid once and
 * stores it in the inherited ItemContent. Setting any of these properties later updates the row in
 * place instead of rebuilding it.
 */
using CommunityToolkit.Maui.Markup;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

using static CommunityToolkit.Maui.Markup.GridRowsColumns;


namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Enquiries;

using BindingMode = Microsoft.Maui.Controls.BindingMode;

public class EnquiryListItemView : BaseListItemEntityView
{
	/// <summary>
	/// Each string property defaults to null and is read back through GetValue, so the wrapper
	/// property holds no state of its own.
	/// </summary>
	public static BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(EnquiryListItemView), null);
	public string Name
	{
		get => (string)GetValue(NameProperty);
		set => SetValue(NameProperty, value);
	}

	public static BindableProperty CreatedOnProperty = BindableProperty.Create(nameof(CreatedOn), typeof(string), typeof(EnquiryListItemView), null);
	public string CreatedOn
	{
		get => (string)GetValue(CreatedOnProperty);
		set => SetValue(CreatedOnProperty, value);
	}

	public static BindableProperty LocationProperty = BindableProperty.Create(nameof(Location), typeof(string), typeof(EnquiryListItemView), null);
	public string Location
	{
		get => (string)GetValue(LocationProperty);
		set => SetValue(LocationProperty, value);
	}

	public static BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(EnquiryListItemView), null);
	public string Source
	{
		get => (string)GetValue(SourceProperty);
		set => SetValue(SourceProperty, value);
	}

	/// <summary>
	/// No default value is given, so it starts as null and the badge stays hidden until an object
	/// is assigned.
	/// </summary>
	public static BindableProperty StatusBadgePropertiesProperty = BindableProperty.Create(
		nameof(StatusBadgeProperties), typeof(StatusBadgeProperties), typeof(EnquiryListItemView), defaultBindingMode: BindingMode.OneWay);
	public StatusBadgeProperties StatusBadgeProperties
	{
		get => (StatusBadgeProperties)GetValue(StatusBadgePropertiesProperty);
		set => SetValue(StatusBadgePropertiesProperty, value);
	}

	public EnquiryListItemView()
	{
		ItemContent = RenderContent();
	}

	/// <summary>
	/// One star column spans the full width, and five auto rows each take the height of their own
	/// content, stacking the values top to bottom in the order listed.
	/// </summary>
	View RenderContent() => new Grid
	{
		ColumnDefinitions = Columns.Define(Star),
		RowDefinitions = Rows.Define(Auto, Auto, Auto, Auto, Auto),
		Children =
		{
			RenderNameView().Column(0).Row(0),

			RenderCreatedOnView().Column(0).Row(1),

			RenderLocationView().Column(0).Row(2),

			RenderSourceView().Column(0).Row(3),

			RenderBadgeView().Column(0).Row(4)
		}
	};

	/// <summary>
	/// The margin arguments are left 0, top 10, right 0 and bottom 0, so each row gets 10 units of
	/// space above it; every row in this grid repeats the same margin.
	/// </summary>
	View RenderNameView() => RenderLabel(NameProperty, 1, "TitleLabel")
				.FontSize(17)
				.TextColor(StyleHelper.TextColor)
				.Margins(0, 10, right: 0, 0);

	View RenderCreatedOnView() => RenderLabel(CreatedOnProperty, 1, "SubtitleLabel")
				.FontSize(17)
				.TextColor(StyleHelper.TextColor)
				.Margins(0, 10, right: 0, 0);

	View RenderLocationView() => RenderLabel(LocationProperty, 4, "DetailLabel")
				.FontSize(15)
				.TextColor(StyleHelper.DetailTextColor)
				.Margins(0, 10, right: 0, 0);

	View RenderSourceView() => RenderLabel(SourceProperty, 1, "ExtraDetailLabel")
				.CenterVertical()
				.FontSize(15)
				.TextColor(StyleHelper.DetailTextColor)
				.Margins(0, 10, right: 0, 0);

	/// <summary>
	/// Every binding uses this view as its source and StatusBadgeProperties as its path, so the
	/// converters run again only when a new object is assigned, not when members of the held one
	/// change. With null, the text is null, the text color falls back to StyleHelper.TextColor, the
	/// badge is hidden and the background is transparent.
	/// </summary>
	View RenderBadgeView() => new BadgeView() { }
				.Start()
				.Margins(0, 10, right: 0, 0)
				.Bind(BadgeView.TextProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property?.Text, source: this)
				.Bind(BadgeView.TextColorProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property?.TextColor ?? StyleHelper.TextColor, source: this)
				.Bind(IsVisibleProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property is not null, source: this)
				.Bind(BackgroundColorProperty, StatusBadgePropertiesProperty.PropertyName, convert: (StatusBadgeProperties property) => property?.Color ?? Colors.Transparent, source: this);
}
