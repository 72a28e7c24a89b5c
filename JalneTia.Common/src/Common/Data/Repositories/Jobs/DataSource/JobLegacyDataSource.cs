/*
 * Reads jobs from an in-memory domain context and turns the stored job entities into caller-facing
 * data types using the injected object mapper. The lookups by id give back a default payload with
 * a NotFoundError when no job matches. The timer lookup first awaits the job's detail and attaches
 * it to the default domain context, and only then searches. The other reads finish synchronously
 * and return already-completed tasks.
 */
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Request;
using JalneTia.Common.Data.Repositories.Legacy;

namespace JalneTia.Common.Data.Repositories.Jobs.DataSource;

public class JobLegacyDataSource : BaseLegacyDataSource<JobData>, IJobLegacyDataSource
{
    public override string EntityName => AppStrings.Job;

    public JobLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper) : base(domainContext, objectMapper)
    {

    }

    public Task<GetByIdResponse<TJobDataType>> GetByIdAsync<TJobDataType>(GetByIdRequest<Guid> request) where TJobDataType : class
    {
        // Only the first job whose Id equals request.Id is used, so any later duplicates are
        // ignored.
        var job = _domainContext.Jobs.FirstOrDefault(job => job.Id == request.Id);

        GetByIdResponse<TJobDataType> response;

        if (job == null)
        {
            response = new GetByIdResponse<TJobDataType>(
                default,
                new List<IError>() { new NotFoundError() });
        }
        else
        {
            response = new GetByIdResponse<TJobDataType>(_objectMapper.Map<JobEntity, TJobDataType>(job));
        }

        return Task.FromResult(response);
    }

    public async Task<GetResponse<JobTimerData>> GetJobTimersByIdAsync(GetByIdRequest<Guid> request)
    {
        (await JobRequests.GetJobDetail(request.Id))?.AttachToDomainContext(MellatraDomainContext.Default);

        var job = _domainContext.Jobs.FirstOrDefault(job => job.Id == request.Id);

        GetResponse<JobTimerData> response;

        if (job == null)
        {
            response = new GetResponse<JobTimerData>(
                default,
                new List<IError>() { new NotFoundError() });
        }
        else
        {
            // The timers are copied into a List because the mapper call maps a
            // List<JobTimerEntity>.
            var jobTimers = job.JobTimers.ToList();
            response = new GetResponse<JobTimerData>(
                _objectMapper.Map<List<JobTimerEntity>, List<JobTimerData>>(jobTimers));
        }

        return response;
    }

    public Task<GetResponse<JobListItemData>> GetJobs(GetJobListRequest request)
    {
        // Every job in the context is loaded, with no filtering or paging, and an empty context
        // passes an empty list to the mapper.
        var response = _domainContext.Jobs.ToList();

        return Task.FromResult(new GetResponse<JobListItemData>(
            _objectMapper.Map<List<JobEntity>, List<JobListItemData>>(response)));

    }
}
