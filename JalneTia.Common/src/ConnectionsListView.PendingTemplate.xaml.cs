/*
 * Builds the row template for pending connections: each row binds its key and email to the item,
 * gets a resize behavior and sends taps to an edit command with the tapped item as parameter.
 */
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Connections;

namespace JalneTia;

[XamlFilePath("Pages/Connections/ConnectionsListView.xaml")]
public partial class ConnectionsListView : MauiView<ConnectionsListViewModel>
{
	/// <summary>
	/// The factory runs once per realized row, so each row gets its own view, behavior and gesture
	/// recognizer.
	/// </summary>
	private DataTemplate CreatePendingConnectionItemTemplate() => new(() =>
	{
		var itemView = new PendingConnectionListItemView();
		itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Microsoft.Maui.Controls.Binding(nameof(StaffMemberEntity.Id)));
		itemView.SetBinding(PendingConnectionListItemView.EmailProperty, new Microsoft.Maui.Controls.Binding(nameof(StaffMemberEntity.Email)));
		itemView.Behaviors.Add(new ResizeListItemBehavior
		{
			ResizablePropertyNames = PendingConnectionResizableListItemPropertyNames,
		});

		var tapGesture = new TapGestureRecognizer();
		// The explicit source makes "EditCommand" resolve on ConnectionsListRootView instead of
		// the row's item context.
		tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Microsoft.Maui.Controls.Binding("EditCommand", source: ConnectionsListRootView));
		// The "." path passes the row's whole binding context, so the command receives the tapped
		// item.
		tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Microsoft.Maui.Controls.Binding("."));
		itemView.GestureRecognizers.Add(tapGesture);

		return itemView;
	});
}
