/*
 * A list row for a pending connection that shows a single email line. The line is centred
 * vertically in a one-cell grid, with a border drawn under the row. The selected state comes from
 * the base class's Key and SelectedKey comparison.
 */
namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Connections;

using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

public class PendingConnectionListItemView : BaseListItemEntityView
{
    public static BindableProperty EmailProperty = BindableProperty.Create(nameof(Email), typeof(string), typeof(PendingConnectionListItemView));

    public string Email
    {
        get => (string)GetValue(EmailProperty);
        set => SetValue(EmailProperty, value);
    }


    /// <summary>
    /// The content is built once here, and its labels are bound to this view's properties, so later
    /// changes to Email update the row.
    /// </summary>
    public PendingConnectionListItemView()
    {
        ItemContent = RenderContent();
        ShowBottomBorder = true;
    }

    private View RenderContent() => new Grid
    {
        ColumnDefinitions = Columns.Define(Star),
        RowDefinitions = Rows.Define(Auto),
        Children =
        {
            RenderEmailView().CenterVertical().Column(0).Row(0),
        }
    };

    /// <summary>
    /// Because of the base class's visibility binding, a blank Email hides the label and leaves the
    /// row empty.
    /// </summary>
    private View RenderEmailView() => RenderLabel(EmailProperty, automationId: "DetailLabel")
        .FontSize(18)
        .TextColor(StyleHelper.DetailTextColor);
}
