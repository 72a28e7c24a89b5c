/*
 * Reads staff members for the application layer, routing each call to one of two data sources: the
 * list and single-record lookups go to the legacy source, and the staff location list goes to the
 * API source. The repository adds no caching, mapping or error handling of its own.
 */
#nullable enable
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.StaffMembers.Interfaces;
using Mellatra.Core.Data.Repositories.StaffMembers.Request;

namespace Mellatra.Core.Data.Repositories.StaffMembers;

public class StaffMemberRepository : IStaffMemberRepository
{
    private readonly IStaffMemberLegacyDataSource _staffMemberLegacyDataSource;
    private readonly IStaffMemberApiDataSource _staffMemberApiDataSource;

    public StaffMemberRepository(IStaffMemberLegacyDataSource staffMemberLegacyDataSource,
        IStaffMemberApiDataSource staffMemberApiDataSource)
    {
        _staffMemberLegacyDataSource = staffMemberLegacyDataSource;
        _staffMemberApiDataSource = staffMemberApiDataSource;
    }


    public Task<GetResponse<StaffMemberData>> GetAsync(GetStaffMembersRequest request)
    {
        return _staffMemberLegacyDataSource.GetAsync(request);
    }

    public Task<GetByIdResponse<StaffMemberData>> GetByIdAsync(GetStaffMemberRequest request)
    {
        return _staffMemberLegacyDataSource.GetByIdAsync(request);
    }

    /// <summary>
    /// Takes no request, so this side passes no filter or paging to the API source's location call.
    /// </summary>
    public async Task<GetResponse<StaffMemberLocationData>> GetStaffMemberLocationsAsync()
    {
        return await _staffMemberApiDataSource.GetStaffMemberLocationsAsync();
    }
}
