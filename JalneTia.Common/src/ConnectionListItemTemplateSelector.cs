/*
 * Picks a connection row's template: PendingConnection only for staff entities of pending type.
 */
using Microsoft.Maui.Dispatching;

namespace JalneTia;

public class ConnectionListItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate InvitedConnection { get; set; }
    public DataTemplate PendingConnection { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Non-staff items also fall through to InvitedConnection.
        if (item is not StaffMemberEntity staff || staff.Type != StaffMemberType.PendingConnection)
            return InvitedConnection;
        else
            return PendingConnection;
    }
}
