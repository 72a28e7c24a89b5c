/*
 * Reads the system options record from the domain context and maps it to SystemOptionsData. When
 * no record exists, the response carries a single NotFoundError and no data. The work is
 * synchronous, and each result is wrapped in an already completed task.
 */
using Mellatra.Core.Application.SystemOptions.Models;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.SystemOptions.DataSources.Interfaces;

namespace JalneTia.Common.Data.Repositories.SystemOptions;

public class SystemOptionsLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper) : ISystemOptionsLegacyDataSource
{
    private readonly IDomainContext _domainContext = domainContext;
    private readonly IObjectMapper _objectMapper = objectMapper;

    public string EntityName => "SystemOptions";

    public Task<GetByIdResponse<SystemOptionsData>> GetAsync()
    {
        // Only the first record is used; any further records are ignored.
        var dbEntity = _domainContext.SystemOptions.FirstOrDefault();
        if (dbEntity is null)
        {
            var error = new NotFoundError();
            var errors = new List<IError> { error };
            var errorResponse = new GetByIdResponse<SystemOptionsData>(null, errors);
            return Task.FromResult(errorResponse);
        }

        var specialAccountsData = _objectMapper.Map<SystemOptionEntity, SystemOptionsData>(dbEntity);
        var response = new GetByIdResponse<SystemOptionsData>(specialAccountsData, null);
        return Task.FromResult(response);
    }
}
