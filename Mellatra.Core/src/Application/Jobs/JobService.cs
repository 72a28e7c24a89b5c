/*
 * Thin application layer over the job repository. The brief-data and timer lookups wrap a job id
 * in a GetJobRequest. List requests are forwarded unchanged, with the data source fixed to the
 * API. Results come back as the repository's response wrappers with no further mapping.
 */
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Application.Jobs.Interfaces;

using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Request;

namespace Mellatra.Core.Application.Jobs;

public class JobService : IJobService
{
    #region Private Members

    private readonly IJobRepository _jobRepository;

    #endregion

    #region Constructors

    public JobService(IJobRepository jobRepository)
    {
        // Throws at construction rather than on the first lookup.
        _jobRepository = jobRepository ?? throw new ArgumentNullException(nameof(jobRepository));
    }
    #endregion

    #region Service Methods

    public async Task<GetByIdResponse<JobBriefData>> GetJobBriefDataAsync(Guid jobId)
    {
        return await _jobRepository.GetJobBriefDataByIdAsync(new GetJobRequest { Id = jobId });
    }
    
    public async Task<GetResponse<JobTimerData>> GetJobTimersAsync(Guid jobId)
    {
        return await _jobRepository.GetJobTimersAsync(new GetJobRequest { Id = jobId });
    }

    public async Task<GetResponse<JobListItemData>> GetJobs(GetJobListRequest request)
    {
        return await _jobRepository.GetJobsAsync(request, DataSource.Api);
    }
    
    #endregion
}
