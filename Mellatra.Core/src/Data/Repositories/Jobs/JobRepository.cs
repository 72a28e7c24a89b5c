/*
 * Routes job queries to a legacy or an API data source. Brief data and timers for one job always
 * come from the legacy source, while the job list comes from whichever source the caller picks,
 * the API by default.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Request;

namespace Mellatra.Core.Data.Repositories.Jobs;

public class JobRepository : IJobRepository
{
    private readonly IJobLegacyDataSource _jobLegacyDataSource;
    private readonly IJobApiDataSource _jobApiDataSource;

    public JobRepository(IJobLegacyDataSource jobLegacyDataSource, IJobApiDataSource jobApiDataSource)
    {
        _jobLegacyDataSource = jobLegacyDataSource;
        _jobApiDataSource = jobApiDataSource;
    }

    /// <summary>
    /// Hands back the legacy source's task directly without awaiting it.
    /// </summary>
    public Task<GetByIdResponse<JobBriefData>> GetJobBriefDataByIdAsync(GetJobRequest request)
    {
        return _jobLegacyDataSource.GetByIdAsync<JobBriefData>(request);
    }

    public Task<GetResponse<JobTimerData>> GetJobTimersAsync(GetJobRequest request)
    {
        return _jobLegacyDataSource.GetJobTimersByIdAsync(request);
    }

    /// <summary>
    /// The method is async, so an unknown source value throws ArgumentOutOfRangeException inside
    /// the returned task and surfaces when it is awaited; only the chosen source is ever called.
    /// </summary>
    public async Task<GetResponse<JobListItemData>> GetJobsAsync(GetJobListRequest request, Data.Common.Enumerations.DataSource source = Data.Common.Enumerations.DataSource.Api)
    {
        return source switch
        {
            Data.Common.Enumerations.DataSource.Legacy => await _jobLegacyDataSource.GetJobs(request),
            Data.Common.Enumerations.DataSource.Api => await _jobApiDataSource.GetAsync(request),
            _ => throw new ArgumentOutOfRangeException(nameof(source), source, null)
        };
    }
}
