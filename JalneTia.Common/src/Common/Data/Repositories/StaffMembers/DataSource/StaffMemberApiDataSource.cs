/*
 * Fetches the last reported positions of the signed-in company's staff from the server and pairs
 * each one with a staff member held in the domain context. The company id comes from the session.
 * If there is no company id, or the reply is missing, not OK or has no body, the method returns
 * null rather than an error response. Location entries are matched to staff by LoginId, and
 * entries with no matching staff member are dropped.
 */
using System.Net;
using System.Net.Http;
using Mellatra.Core.Application.GeoLocation.Helpers;
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia.Common.Data.Repositories.StaffMembers.DataSource;

public class StaffMemberApiDataSource(INetworkService networkService, IDomainContext domainContext) : IStaffMemberApiDataSource
{
    private readonly INetworkService _networkService = networkService;
    private readonly IDomainContext _domainContext = domainContext;

    public async Task<GetResponse<StaffMemberLocationData>> GetStaffMemberLocationsAsync()
    {
        var companyId = AppContext.Current.SessionInfo.CompanyId;

        if (!companyId.HasValue)
        {
            return null;
        }

        var networkRequest = new NetworkRequest
        {
            ControllerName = "System",
            OperationName = "GetCompanyStaffLocationInfo",
            Parameters = new
            {
                CompanyId = companyId
            }
        };

        // As in the task lookup, networkResponse is null-checked before its status is read.
        var networkResponse = await _networkService.InvokeNetworkRequestAsync<List<LoginLocationInfo>, object>(networkRequest);

        if (networkResponse == null || networkResponse.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }

        var loginLocationInfos = networkResponse.ResponseBody;

        if (networkResponse.ResponseBody == null)
        {
            return null;
        }

        // The staff list is materialised once so each location entry is matched in memory; each
        // lookup scans the list, so 20 entries against 50 staff cost up to 1,000 comparisons.
        var staffMemberList = _domainContext.StaffMembers.ToList();
        var data = new List<StaffMemberLocationData>();

        foreach (var loginLocationInfo in loginLocationInfos)
        {
            // If several staff members share a LoginId, only the first one in the list receives
            // the location.
            var staffMember = staffMemberList.FirstOrDefault(s => s.LoginId == loginLocationInfo.LoginId);

            if (staffMember != null)
            {
                data.Add(new StaffMemberLocationData
                {
                    Id = staffMember.Id,
                    FullName = staffMember.FullName,
                    LastUpdated = loginLocationInfo.LastUpdated,
                    Location = CoordinatesHelper.GetCoordinates(loginLocationInfo.Latitude, loginLocationInfo.Longitude)
                });
            }
        }

        // Errors are passed as null, so a reply with no matching staff still succeeds with an
        // empty list.
        return new GetResponse<StaffMemberLocationData>(data, null);
    }
}
