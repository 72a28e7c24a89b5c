/*
 * Projects MellatraDomainContext.Default's company staff members into StaffMemberData carrying
 * only id and full name. The query is rebuilt on each property read and runs as it is enumerated.
 */
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;

namespace JalneTia.Common.Application.StaffMembers;

public class StaffProvider : IStaffProvider
{
    public IEnumerable<StaffMemberData> CompanyStaffMembers =>
        MellatraDomainContext.Default.CompanyStaffMembers
            .Select(s => new StaffMemberData
            {
                Id = s.Id,
                FullName = s.FullName,
            });
}
