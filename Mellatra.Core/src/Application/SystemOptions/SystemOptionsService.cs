/*
 * Serves system options by passing the call straight to the repository and returning its
 * GetByIdResponse unchanged, errors included, with no caching or checks of its own.
 */
using System.Threading.Tasks;
using Mellatra.Core.Application.SystemOptions.Interfaces;
using Mellatra.Core.Application.SystemOptions.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.SystemOptions.Interfaces;

namespace Mellatra.Core.Application.SystemOptions;

public class SystemOptionsService : ISystemOptionsService
{
    private readonly ISystemOptionsRepository _repository;

    public SystemOptionsService(ISystemOptionsRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Hands back the repository's task directly without awaiting it.
    /// </summary>
    public Task<GetByIdResponse<SystemOptionsData>> GetSystemOptionsAsync()
    {
        return _repository.GetAsync();
    }
}
