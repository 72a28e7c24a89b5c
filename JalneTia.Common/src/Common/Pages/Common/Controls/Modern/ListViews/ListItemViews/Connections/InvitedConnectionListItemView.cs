/*
 * Shows one connection row as a grid built in code. The grid has four labels, each made by
 * RenderLabel from one of this view's properties, and it is handed to the base as ItemContent with
 * the divider switched on. Name, company and email stack in three auto rows of the star column.
 * The mobile label spans all three rows in an auto column on the right and is centred vertically
 * against them.
 */
namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Connections;

using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

/// <summary>
/// List row for a connected staff member: name, company and email stack in the left column, with
/// the mobile number beside them on the right.
/// </summary>
public class InvitedConnectionListItemView : BaseListItemEntityView
{
    public static BindableProperty FullNameProperty = BindableProperty.Create(nameof(FullName), typeof(string), typeof(InvitedConnectionListItemView));

    public string FullName
    {
        get => (string)GetValue(FullNameProperty);
        set => SetValue(FullNameProperty, value);
    }

    public static BindableProperty CompanyNameProperty = BindableProperty.Create(nameof(CompanyName), typeof(string), typeof(InvitedConnectionListItemView));

    public string CompanyName
    {
        get => (string)GetValue(CompanyNameProperty);
        set => SetValue(CompanyNameProperty, value);
    }

    public static BindableProperty EmailProperty = BindableProperty.Create(nameof(Email), typeof(string), typeof(InvitedConnectionListItemView));

    public string Email
    {
        get => (string)GetValue(EmailProperty);
        set => SetValue(EmailProperty, value);
    }

    public static BindableProperty MobileProperty = BindableProperty.Create(nameof(Mobile), typeof(string), typeof(InvitedConnectionListItemView));

    public string Mobile
    {
        get => (string)GetValue(MobileProperty);
        set => SetValue(MobileProperty, value);
    }

    public InvitedConnectionListItemView()
    {
        // ItemContent is set once, so the grid from RenderContent lives as long as the row;
        // nothing here rebuilds it when the four properties change.
        ItemContent = RenderContent();
        // The base constructor has already created the divider, so this line only makes it
        // visible.
        ShowBottomBorder = true;
    }

    /// <summary>
    /// The star column gets whatever width the mobile number leaves. Each stacked label has a
    /// 10-unit top margin, and the mobile label has a 16-unit left margin that keeps it clear of
    /// the text. The automation IDs name the labels by slot rather than by content.
    /// </summary>
    private View RenderContent() => new Grid
    {
        ColumnDefinitions = Columns.Define(Star, Auto),
        RowDefinitions = Rows.Define(Auto, Auto, Auto),
        Children =
        {
            RenderLabel(FullNameProperty, automationId: "TitleLabel").FontSize(17).TextColor(StyleHelper.TextColor).Margins(0, 10, 0, 0).Column(0).Row(0),
            RenderLabel(CompanyNameProperty, automationId: "SubtitleLabel").FontSize(15).TextColor(StyleHelper.DetailTextColor).Margins(0, 10, 0, 0).Column(0).Row(1),
            RenderLabel(EmailProperty, automationId: "DetailLabel").FontSize(15).TextColor(StyleHelper.DetailTextColor).Margins(0, 10, 0, 0).Column(0).Row(2),
            RenderLabel(MobileProperty, automationId: "CountLabel").CenterVertical().FontSize(15).TextColor(StyleHelper.CountTextColor).Margins(16, 0, 0, 0).Column(1).RowSpan(3),
        }
    };
}
