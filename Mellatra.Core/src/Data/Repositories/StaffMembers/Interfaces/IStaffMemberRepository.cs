/*
 * Repository for staff members that offers a filtered list, a single member by request, and member
 * locations. The locations call takes no parameters, like the API source's method.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.StaffMembers.Request;

namespace Mellatra.Core.Data.Repositories.StaffMembers.Interfaces;

public interface IStaffMemberRepository
{
    Task<GetResponse<StaffMemberData>> GetAsync(GetStaffMembersRequest request);

    Task<GetByIdResponse<StaffMemberData>> GetByIdAsync(GetStaffMemberRequest request);

    Task<GetResponse<StaffMemberLocationData>> GetStaffMemberLocationsAsync();
}
