/*
 * Legacy-store source for system options. It has no key parameter, yet the result comes back in a
 * get-by-id response.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.SystemOptions.Models;
using Mellatra.Core.Data.Repositories.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Response;

namespace Mellatra.Core.Data.SystemOptions.DataSources.Interfaces;

public interface ISystemOptionsLegacyDataSource : ILegacyDataSource
{
    Task<GetByIdResponse<SystemOptionsData>> GetAsync();
}
