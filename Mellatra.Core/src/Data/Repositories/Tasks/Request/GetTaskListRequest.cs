/*
 * Paged, filtered request for the task list; TaskApiDataSource sends all three values with the
 * GetTaskList call, the filter as an int.
 */
#nullable enable
using Mellatra.Core.Application.Tasks.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Request;

namespace Mellatra.Core.Data.Repositories.Tasks.Request;

public class GetTaskListRequest : GetRequest
{
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public TaskListFilter Filter { get; set; }
}
