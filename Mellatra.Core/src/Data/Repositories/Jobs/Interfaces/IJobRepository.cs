/*
 * Repository for jobs that returns brief job data, job timers and job lists, each in a response
 * wrapper.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.Request;

namespace Mellatra.Core.Data.Repositories.Jobs.Interfaces;

public interface IJobRepository
{
    Task<GetByIdResponse<JobBriefData>> GetJobBriefDataByIdAsync(GetJobRequest request);

    Task<GetResponse<JobTimerData>> GetJobTimersAsync(GetJobRequest request);

    /// <summary>
    /// Reads from the API unless the caller passes DataSource.Legacy.
    /// </summary>
    Task<GetResponse<JobListItemData>> GetJobsAsync(GetJobListRequest request, DataSource source = DataSource.Api);
}
