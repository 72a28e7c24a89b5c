/*
 * Repository that exposes system options as one parameterless read in a get-by-id response.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.SystemOptions.Models;
using Mellatra.Core.Data.Repositories.Common.Response;

namespace Mellatra.Core.Data.SystemOptions.Interfaces;

public interface ISystemOptionsRepository
{
    Task<GetByIdResponse<SystemOptionsData>> GetAsync();
}
