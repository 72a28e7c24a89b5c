/*
 * Fetches all staff members, one by id, and staff member locations; the first two come wrapped in
 * repository response types.
 */
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Common.Response;

namespace Mellatra.Core.Application.StaffMembers.Interfaces;

public interface IStaffMemberService
{
    Task<GetResponse<StaffMemberData>> GetStaffMembersAsync();
    Task<GetByIdResponse<StaffMemberData>> GetStaffMemberAsync(Guid staffMemberId);
    Task<IList<StaffMemberLocationData>> GetStaffMemberLocationsAsync();
}
