/*
 * Attaches the inviter staff member and the copied schedule items to the domain context, then
 * records the connected company and the connection in AppContext.Current, replacing any entry with
 * the same id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace JalneTia;

public class ConnectionInviteConnectedResult : BaseData
{
    #region Properties
    public Connection Connection { get; set; }
    public StaffMemberEntity InviterStaffMember { get; set; }
    public ConnectedCompany ConnectedCompany { get; set; }
    public List<ScheduleItemEntity> ScheduleItemsCopied { get; set; }
    #endregion
    #region Members
    public override void AttachToDomainContext(MellatraDomainContext domainContext)
    {
        domainContext.StaffMembers.Attach(InviterStaffMember);
        domainContext.ScheduleItems.AttachAll(ScheduleItemsCopied);

        if (ConnectedCompany != null)
        {
            // The first existing entry with the same CompanyId is removed before the incoming
            // object is added, so the new data takes its place.
            var connectedCompany = AppContext.Current.ConnectedCompanies.FirstOrDefault(c => c.CompanyId == ConnectedCompany.CompanyId);
            if (connectedCompany != null)
            {
                AppContext.Current.ConnectedCompanies.Remove(connectedCompany);
            }
            AppContext.Current.ConnectedCompanies.Add(ConnectedCompany);
        }

        // A null Connection or ConnectedCompany skips its step, while the staff member and
        // schedule items are attached without a null check.
        if (Connection != null)
        {
            var connection = AppContext.Current.Connections.FirstOrDefault(c => c.Id == Connection.Id);
            if (connection != null)
            {
                AppContext.Current.Connections.Remove(connection);
            }

            AppContext.Current.Connections.Add(Connection);
        }
    }
    #endregion
}
