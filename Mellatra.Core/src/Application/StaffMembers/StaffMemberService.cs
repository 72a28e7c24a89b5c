/*
 * Thin service over the staff member repository. List and single lookups pass straight through,
 * and location results are turned into a list.
 */
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.StaffMembers.Interfaces;
using Mellatra.Core.Data.Repositories.StaffMembers.Request;

namespace Mellatra.Core.Application.StaffMembers;

public class StaffMemberService : IStaffMemberService
{
    private readonly IStaffMemberRepository _staffMemberRepository;

    public StaffMemberService(IStaffMemberRepository staffMemberRepository)
    {
        _staffMemberRepository = staffMemberRepository;
    }

    public Task<GetResponse<StaffMemberData>> GetStaffMembersAsync()
    {
        // Passes null as the request, so no filter or criteria reach the repository.
        return _staffMemberRepository.GetAsync(null);
    }

    public Task<GetByIdResponse<StaffMemberData>> GetStaffMemberAsync(Guid staffMemberId)
    {
        return _staffMemberRepository.GetByIdAsync(new GetStaffMemberRequest
        {
            Id = staffMemberId
        });
    }

    public async Task<IList<StaffMemberLocationData>> GetStaffMemberLocationsAsync()
    {
        var response = await _staffMemberRepository.GetStaffMemberLocationsAsync();
        // The null-conditional chain returns null instead of throwing when the response or its
        // DataCollections is null; otherwise ToList copies the items into a new list.
        return response?.DataCollections?.ToList();
    }
}
