/*
 * Staff source on the API side whose one operation fetches staff member locations and takes no
 * request or filter argument.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Infrastructure;

namespace Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;

public interface IStaffMemberApiDataSource : IDataSource
{
    Task<GetResponse<StaffMemberLocationData>> GetStaffMemberLocationsAsync();
}
