/*
 * Fetches one page of job list items from the remote "Job" controller's GetJobList operation and
 * turns each returned job into list data. GetAsync sends the request's filter, staff member ids,
 * search text, paging and sort values, then attaches the response body to the shared domain
 * context. It then maps each job, and GetJobStatus fills in each job's status description and
 * colour by looking up the status id in the context's active job statuses.
 */
using Mellatra.Core.Application.GeoLocation.Helpers;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Request;
using Mellatra.Core.Infrastructure;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace JalneTia.Common.Data.Repositories.Jobs.DataSource;

public class JobApiDataSource(INetworkService networkService, IDomainContext domainContext) : IJobApiDataSource
{
    private readonly INetworkService _networkService = networkService;
    private readonly IDomainContext _domainContext = domainContext;

    public async Task<GetResponse<JobListItemData>?> GetAsync(GetJobListRequest? request)
    {
        var jobs = new List<JobListItemData>();

        // A null request returns null before any network call, the same result as a non-OK status,
        // so a null result does not say which of the two happened.
        if (request is null)
        {
            return null;
        }

        var getJobListRequest = new NetworkRequest
        {
            ControllerName = "Job",
            OperationName = "GetJobList",
            Parameters = new
            {
                Filter = request.Filter,
                StaffMemberIds = request.StaffMemberIds,
                SearchQuery = request.SearchQuery,
                PageSize = request.PageSize,
                PageIndex = request.PageIndex,
                Sort = request.Sort
            }
        };

        var response = await _networkService.InvokeNetworkRequestAsync<JobListData, object>(getJobListRequest);

        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            return null;
        }

        // This runs before the mapping; the context is cast with "as", so it is passed as null
        // when it is not a MellatraDomainContext.
        response.ResponseBody?.AttachToDomainContext(_domainContext as MellatraDomainContext, true);

        var responseBody = response.ResponseBody;

        // An OK response without a body yields an empty list, not null.
        if (responseBody is null)
        {
            return new GetResponse<JobListItemData>(jobs);
        }

        jobs.AddRange(responseBody.Jobs.Select(job =>
        {
            var mappedJob = new JobListItemData
            {
                Id = job.Id,
                JobNumber = job.JobNumber ?? string.Empty,
                Status = GetJobStatus(job.JobStatusId),
                Address = job.SiteAddress ?? string.Empty,
                CustomerName = job.CustomerName ?? string.Empty,
                Location = CoordinatesHelper.GetCoordinates(job.SiteAddressLatitude, job.SiteAddressLongitude)
            };

            return mappedJob;
        }));

        return new GetResponse<JobListItemData>(jobs);
    }

    private JobStatusData GetJobStatus(int jobStatusId)
    {
        var jobStatusData = new JobStatusData
        {
            Id = jobStatusId
        };

        var jobStatus = _domainContext.ActiveJobStatuses.FirstOrDefault(js => js.Id == jobStatusId);

        // An id not found among the active statuses still returns data carrying that id, with
        // description and colour left unset.
        if (jobStatus is null)
        {
            return jobStatusData;
        }
        
        jobStatusData.Description = jobStatus.Description;
        jobStatusData.Color = jobStatus.HighlightColourAsInt;
        
        return jobStatusData;
    }
}
