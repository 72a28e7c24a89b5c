
/*
 * Declares two shared, read-only lists of property names for resizable list items, one for invited
 * connections and one for pending connections.
 */
namespace JalneTia;

public partial class ConnectionsListView : MauiView<ConnectionsListViewModel>
{

    /// <summary>
    /// Four names, mixing staff-member and company properties; nameof keeps each string tied to its
    /// property through renames.
    /// </summary>
    public static readonly string[] InvitedConnectionResizableListItemPropertyNames = new string[]
    {
        nameof(StaffMemberEntity.FullName),
        nameof(ConnectedCompany.CompanyName),
        nameof(StaffMemberEntity.Email),
        nameof(StaffMemberEntity.Mobile)
    };

    /// <summary>
    /// Pending connections list only the email property.
    /// </summary>
    public static readonly string[] PendingConnectionResizableListItemPropertyNames = new string[]
    {
        nameof(StaffMemberEntity.Email)
    };
}
