/*
 * Describes a job list query: optional search text and staff filter, a page index and size that
 * default to 0 and 20, a filter, and a sort that defaults to job number descending.
 */
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Request;
using System;

namespace Mellatra.Core.Data.Repositories.Jobs.Request;

public class GetJobListRequest : GetRequest
{
    public string? SearchQuery { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; } = 20;
    public JobListFilter Filter { get; set; }
    public JobListSort Sort { get; set; } = JobListSort.JobNumberDescending;
    public Guid[]? StaffMemberIds { get; set; }
}
