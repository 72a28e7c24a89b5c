using Microsoft.Maui.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Connections;

namespace JalneTia;

/// <summary>
/// Main view for listing staff connections.
/// </summary>
public partial class ConnectionsListView : MauiView<ConnectionsListViewModel>
{
	/// <summary>
	/// The DataTemplate factory runs once per item, so each row gets its own view, bindings, resize
	/// behavior and tap recognizer.
	/// </summary>
	private DataTemplate CreateInvitedConnectionItemTemplate()
	{
		return new DataTemplate(() =>
		{
			var invitedConnectionListItemView = new InvitedConnectionListItemView();
			invitedConnectionListItemView.SetBinding(BaseListItemEntityView.KeyProperty, "Id");
			invitedConnectionListItemView.SetBinding(InvitedConnectionListItemView.FullNameProperty, "FullName");
			invitedConnectionListItemView.SetBinding(InvitedConnectionListItemView.CompanyNameProperty, "Company.CompanyName");
			invitedConnectionListItemView.SetBinding(InvitedConnectionListItemView.EmailProperty, "Email");
			invitedConnectionListItemView.SetBinding(InvitedConnectionListItemView.MobileProperty, "Mobile");

			var resizeListItemBehavior = new ResizeListItemBehavior();
			resizeListItemBehavior.ResizablePropertyNames = InvitedConnectionResizableListItemPropertyNames;
			invitedConnectionListItemView.Behaviors.Add(resizeListItemBehavior);

			var tapGestureRecognizer = new TapGestureRecognizer();
			// The row's binding context is the connection, so the command is read from the page
			// through ConnectionsListRootView, while "." passes the connection itself as the
			// parameter.
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Microsoft.Maui.Controls.Binding("EditCommand", source: ConnectionsListRootView));
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			invitedConnectionListItemView.GestureRecognizers.Add(tapGestureRecognizer);

			return invitedConnectionListItemView;
		});
	}
}
