/*
 * Fetches the system options record, wrapped in a repository by-id response.
 */
using Mellatra.Core.Application.SystemOptions.Models;
using Mellatra.Core.Data.Repositories.Common.Response;

namespace Mellatra.Core.Application.SystemOptions.Interfaces;

public interface ISystemOptionsService
{
    Task<GetByIdResponse<SystemOptionsData>> GetSystemOptionsAsync();
}
