/*
 * Job source on the legacy store side. It fetches a job by Guid, the timers of a job, and the job
 * list.
 */
using System;
using System.Threading.Tasks;

using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Repositories.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.Request;

namespace Mellatra.Core.Data.Repositories.Jobs.DataSources.Interfaces;

public interface IJobLegacyDataSource : ILegacyDataSource
{
    /// <summary>
    /// The caller chooses the returned job data type, so one id lookup can serve several job
    /// shapes.
    /// </summary>
    Task<GetByIdResponse<TJobDataType>> GetByIdAsync<TJobDataType>(GetByIdRequest<Guid> request) where TJobDataType : class;

    Task<GetResponse<JobTimerData>> GetJobTimersByIdAsync(GetByIdRequest<Guid> request);

    Task<GetResponse<JobListItemData>> GetJobs(GetJobListRequest request);
}
