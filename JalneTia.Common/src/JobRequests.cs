/*
 * Wraps the "Job" controller: filtered and paged job lists, new job creation, detail lookups, job
 * number return, staff "is new" reset, report downloads, recent notes and sharing. Most methods
 * only build a request and return JalneTiaServiceClient's result. CreateNewJob is the exception:
 * it gets a job number from the server, then builds and registers the job locally in
 * MellatraDomainContext.Default. DownloadFile sends progress to the UI through ServiceManager, and
 * several calls read AppContext.Current for the current staff member and defaults.
 */
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia;

public class JobRequests
{
    /// <summary>
    /// GetRecentJobNotes maps to the string "GetRecentJobNoteNotes".
    /// </summary>
    public struct OperationNames
    {
        public const string GetJobList = "GetJobList";
        public const string GetNewJobNumber = "GetNewJobNumber";
        public const string GetJobDetail = "GetJobDetail";
        public const string ReturnJobNumber = "ReturnJobNumber";
        public const string ResetJobStaffMemberIsNew = "ResetJobStaffMemberIsNew";
        public const string GetRecentJobNotes = "GetRecentJobNoteNotes";
        public const string ShareJobDetails = "ShareJobDetails";
        public const string PrintJobFinancialReport = "PrintJobFinancialReport";
        public const string PrintJobsheetReport = "PrintJobsheetReport";
    }

    /// <summary>
    /// The default pageSize for GetJobs and GetJobsForMap. Callers may pass another size.
    /// </summary>
    public const int JobListPageSize = 20;

    /// <summary>
    /// Gets the current jobs from the server based on the filters.
    /// </summary>
    /// <returns>The job list data</returns>
    public static async Task<JobListData> GetJobs(JobFilters jobFilters, string searchQuery, int pageIndex, int pageSize = JobListPageSize)
    {
        // Every sub-filter of jobFilters is dereferenced, so none of them may be null. A missing
        // DateFrom becomes DateTime.MinValue and a missing DateTo becomes DateTime.MaxValue. For
        // example, setting only DateFrom leaves the range open up to MaxValue.
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.GetJobList,
            Parameters = new
            {
                JobStatusFiltersIncluded = jobFilters.JobStatusFilter.IncludeJobStatuses,
                JobStatusFiltersExcluded = jobFilters.JobStatusFilter.ExcludeJobStatuses,
                FromDate = jobFilters.JobDateFilter.DateFrom ?? DateTime.MinValue,
                ToDate = jobFilters.JobDateFilter.DateTo ?? DateTime.MaxValue,
                AssignedStaffMembers = jobFilters.JobAssignedToFilter.StaffMembers,
                JobTypes = jobFilters.JobTypeFilter.JobTypes,
                JobType2s = jobFilters.JobType2Filter.JobType2s,
                searchQuery,
                NewJobs = jobFilters.NewJobsFilter,
                SortDefinitionId = jobFilters.JobListSort.Id,
                pageSize,
                pageIndex
            }
        };

        return await JalneTiaServiceClient.InvokeRequest<JobListData>(request);
    }

    /// <summary>
    /// Only the job number comes from the server; the job is built on the client and not sent
    /// anywhere here. If no number comes back, null is returned and nothing is added to the
    /// context.
    /// </summary>
    public static async Task<JobEntity> CreateNewJob(CustomerEntity customer, EstimateEntity estimate)
    {
        // The busy indicator is shown while the number request runs and hidden as soon as it
        // returns, before the job is built.
        ServiceManager.UserInterfaceService.ShowBusyIndicator();
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.GetNewJobNumber
        };

        SequencedNumber newJobNumber = await JalneTiaServiceClient.InvokeRequest<SequencedNumber>(request);
        ServiceManager.UserInterfaceService.HideBusyIndicator();

        if (newJobNumber != null)
        {
            JobEntity job = new()
            {
                Id = Guid.NewGuid(),
            };

            // The new job is added to the domain context's Jobs first, then its number and fields
            // are set on the tracked instance.
            MellatraDomainContext.Default.Jobs.Add(job);
            job.SetJobNumber(newJobNumber);
            job.JobStatusId = 1;
            job.PriceGroup = AppContext.Current.SystemOptions.DefaultPriceGroup;
            // The tax method is set in layers: the system default first, then the customer's
            // value, then the estimate's value. For example, with default A, customer B and
            // estimate C, the job ends up with C.
            job.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId;
            job.CreatedBy = AppContext.Current.StaffMember.FullName;
            job.CreatedOn = AppContext.Current.GetNow();

            if (customer is not null)
            {
                job.Customer = customer;
                job.TaxCalculationMethodId = customer.TaxCalculationMethodId;
            }

            if (estimate is not null)
            {
                // The estimate is linked to the job. Its Customer replaces any customer argument
                // set just above, so the estimate's values win.
                estimate.Job = job;
                job.Customer = estimate.Customer;
                job.CustomerLocation = estimate.CustomerLocation;
                job.TaxCalculationMethodId = estimate.TaxCalculationMethodId;
                job.Description = estimate.Description;
                job.FormattedDescription = estimate.FormattedDescription;
                job.CustomerRef = estimate.CustomerRef;
            }

            return job;
        }

        return null;
    }

    /// <summary>
    /// Gets a job from the server based on the specified ID.
    /// </summary>
    public static async Task<JobDetailData> GetJobDetail(Guid jobId)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.GetJobDetail,
            Parameters = new { jobId }
        };

        return await JalneTiaServiceClient.InvokeRequest<JobDetailData>(request);
    }

    /// <summary>
    /// Sends job.JobSequence under "sequence", not the job Id.
    /// </summary>
    public static async Task ReturnJobNumber(JobEntity job)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.ReturnJobNumber,
            Parameters = new { sequence = job.JobSequence }
        };

        await JalneTiaServiceClient.InvokeRequest(request);
    }

    /// <summary>
    /// The value sent under "staffMemberId" is the JobStaffMemberEntity's own Id.
    /// </summary>
    public static async Task ResetJobStaffMemberIsNew(JobStaffMemberEntity jobStaffMember)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.ResetJobStaffMemberIsNew,
            Parameters = new { staffMemberId = jobStaffMember.Id }
        };

        await JalneTiaServiceClient.InvokeRequest(request);
    }

    /// <summary>
    /// The operation name comes from the caller rather than from OperationNames. Each progress
    /// value is passed to the UI thread through InvokeOnMainThread before the progress indicator is
    /// updated.
    /// </summary>
    public static async Task<bool> DownloadFile(string operationName, string filePath, Guid jobId)
    {
        DownloadNetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = operationName,
            RequestMethod = HttpMethod.Get,
            Timeout = AppSettings.ServerTimeout,
            Parameters = new { jobId },
            ProgressCallback = (progress) => ServiceManager.ThreadingService.InvokeOnMainThread(() => ServiceManager.UserInterfaceService.ShowProgressIndicator(AppStrings.Downloading, progress))
        };

        return await JalneTiaServiceClient.DownloadFile(request, filePath, false);
    }

    public static async Task<List<string>> GetRecentJobNotes()
    {
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.GetRecentJobNotes,
            Parameters = new { staffMemberId = AppContext.Current.StaffMember.Id }
        };

        return await JalneTiaServiceClient.InvokeRequest<List<string>>(request);
    }

    /// <summary>
    /// Uses the same GetJobList operation as GetJobs but with a different payload. The filter goes
    /// under "filter", the list is limited to the current staff member, there is no search text,
    /// and the default sort is applied.
    /// </summary>
    public static async Task<JobListData> GetJobsForMap(JobListFilter filter, object o, int pageIndex, int pageSize = JobListPageSize)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.GetJobList,
            Parameters = new
            {
                filter,
                JobTypes = (Guid?)null,
                AssignedStaffMembers = new[] { AppContext.Current.StaffMember.Id },
                searchQuery = (string)null,
                pageSize,
                pageIndex,
                SortDefinitionId = JobListSort.Default.Id
            }
        };

        return await JalneTiaServiceClient.InvokeRequest<JobListData>(request);
    }

    /// <summary>
    /// The bool from InvokeRequest is returned as is. The email addresses are sent as an array
    /// under emailAddressesToShare.
    /// </summary>
    public static Task<bool> ShareJobDetails(Guid jobId, string[] emailAddressesToShare)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Job",
            OperationName = OperationNames.ShareJobDetails,
            Parameters = new { jobId, emailAddressesToShare }
        };

        return JalneTiaServiceClient.InvokeRequest(request);
    }
}
