/*
 * Fetches a job's brief data and timers by job id, and a job list driven by a request object,
 * wrapping results in repository response types.
 */
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Repositories.Common;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.Request;

namespace Mellatra.Core.Application.Jobs.Interfaces;

public interface IJobService
{
    Task<GetByIdResponse<JobBriefData>> GetJobBriefDataAsync(Guid jobId);
    Task<GetResponse<JobTimerData>> GetJobTimersAsync(Guid jobId);
    Task<GetResponse<JobListItemData>> GetJobs(GetJobListRequest request);
}
