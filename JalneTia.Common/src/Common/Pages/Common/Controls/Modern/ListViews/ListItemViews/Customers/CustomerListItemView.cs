/*
 * A list row for a customer. The left column stacks name, contact name and physical address, and
 * the phone number sits in a right column that spans all three rows. Every label comes from
 * RenderLabel, so a blank value hides its line and the Auto row holding it collapses. Selection
 * follows the base class's Key and SelectedKey match.
 */
namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Customers;

using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

public class CustomerListItemView : BaseListItemEntityView
{
    public static BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(CustomerListItemView));

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public static BindableProperty ContactNameProperty = BindableProperty.Create(nameof(ContactName), typeof(string), typeof(CustomerListItemView));

    public string ContactName
    {
        get => (string)GetValue(ContactNameProperty);
        set => SetValue(ContactNameProperty, value);
    }

    public static BindableProperty PhysicalAddressProperty = BindableProperty.Create(nameof(PhysicalAddress), typeof(string), typeof(CustomerListItemView));

    public string PhysicalAddress
    {
        get => (string)GetValue(PhysicalAddressProperty);
        set => SetValue(PhysicalAddressProperty, value);
    }

    public static BindableProperty PhoneNumberProperty = BindableProperty.Create(nameof(PhoneNumber), typeof(string), typeof(CustomerListItemView));

    public string PhoneNumber
    {
        get => (string)GetValue(PhoneNumberProperty);
        set => SetValue(PhoneNumberProperty, value);
    }

    public CustomerListItemView()
    {
        ItemContent = RenderContent();
    }

    /// <summary>
    /// The Star column takes whatever width the Auto phone column leaves, so long names and
    /// addresses are truncated rather than pushing the phone number off the row.
    /// </summary>
    private View RenderContent() => new Grid
    {
        ColumnDefinitions = Columns.Define(Star, Auto),
        RowDefinitions = Rows.Define(Auto, Auto, Auto),
        Children =
        {
            RenderNameView().Column(0).Row(0),
            RenderContactNameView().Column(0).Row(1),
            RenderPhysicalAddressView().Column(0).Row(2),
            RenderPhoneNumberView().Column(1).RowSpan(3),
        }
    };

    private View RenderNameView() => RenderLabel(NameProperty, automationId: "TitleLabel")
        .FontSize(17)
        .TextColor(StyleHelper.TextColor);

    /// <summary>
    /// The top margin of 10 spaces this line from the name. When ContactName is blank the label is
    /// hidden and the margin adds no space.
    /// </summary>
    private View RenderContactNameView() => RenderLabel(ContactNameProperty, automationId: "SubtitleLabel")
        .FontSize(17)
        .TextColor(StyleHelper.TextColor)
        .Margins(0, 10, 0, 0);

    /// <summary>
    /// The address may wrap over up to four lines before tail truncation, unlike the single-line
    /// fields around it.
    /// </summary>
    private View RenderPhysicalAddressView() => RenderLabel(PhysicalAddressProperty, 4, automationId: "PhysicalAddressLabel")
        .FontSize(15)
        .TextColor(StyleHelper.DetailTextColor)
        .Margins(0, 10, 0, 0);

    /// <summary>
    /// The left margin of 16 keeps a gap between the phone number and the left column. Vertical
    /// centring places it midway across the three spanned rows.
    /// </summary>
    private View RenderPhoneNumberView() => RenderLabel(PhoneNumberProperty, automationId: "CountLabel")
        .CenterVertical()
        .FontSize(15)
        .TextColor(StyleHelper.CountTextColor)
        .Margins(16, 0, 0, 0);
}
