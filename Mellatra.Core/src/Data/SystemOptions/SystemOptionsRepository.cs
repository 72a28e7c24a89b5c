/*
 * Loads the system options record by forwarding a parameterless read to the legacy data source;
 * the repository holds no other state and returns the data source's task directly.
 */
#nullable enable
using Mellatra.Core.Application.SystemOptions.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.SystemOptions.DataSources.Interfaces;
using Mellatra.Core.Data.SystemOptions.Interfaces;

namespace Mellatra.Core.Data.SystemOptions;

public class SystemOptionsRepository : ISystemOptionsRepository
{
    private readonly ISystemOptionsLegacyDataSource _legacyDataSource;

    public SystemOptionsRepository(ISystemOptionsLegacyDataSource legacyDataSource)
    {
        _legacyDataSource = legacyDataSource;
    }

    public Task<GetByIdResponse<SystemOptionsData>> GetAsync()
    {
        return _legacyDataSource.GetAsync();
    }
}
