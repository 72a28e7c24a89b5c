/*
 * Loads a list of connections, staff members and connected companies: staff go into the domain
 * context, and companies and connections into AppContext.Current. Each list is skipped when null,
 * so a partial payload updates only what it carries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace JalneTia;

public class ConnectionsListData : BaseData
{
    #region Properties
    public List<Connection> Connections { get; set; }
    public List<StaffMemberEntity> StaffMembers { get; set; }
    public List<ConnectedCompany> ConnectedCompanies { get; set; }
    #endregion
    #region Members
    public override void AttachToDomainContext(MellatraDomainContext domainContext)
    {
        if (StaffMembers != null)
            domainContext.StaffMembers.AttachAll(StaffMembers);

        if (ConnectedCompanies != null)
        {
            foreach (var company in ConnectedCompanies)
            {
                // Matched by CompanyId; the first stored match is removed and the incoming company
                // added, so repeated loads replace entries rather than add copies of them.
                var connectedCompany = AppContext.Current.ConnectedCompanies.FirstOrDefault(c => c.CompanyId == company.CompanyId);
                if (connectedCompany != null)
                {
                    AppContext.Current.ConnectedCompanies.Remove(connectedCompany);
                }

                AppContext.Current.ConnectedCompanies.Add(company);
            }
        }

        if (Connections != null)
        {
            foreach (var connection in Connections)
            {
                // Matched by Id; an incoming connection replaces the first stored one with that
                // Id.
                var conn = AppContext.Current.Connections.FirstOrDefault(c => c.Id == connection.Id);
                if (conn != null)
                {
                    AppContext.Current.Connections.Remove(conn);
                }

                AppContext.Current.Connections.Add(connection);
            }
        }
    }
    #endregion
}
