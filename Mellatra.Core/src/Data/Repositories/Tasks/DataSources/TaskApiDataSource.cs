/*
 * Fetches task lists and switches tasks between complete and not complete by building requests to
 * the Task controller and sending them through the network service. Each method checks the HTTP
 * status and returns null for anything other than 200 OK, so callers must be ready for a null
 * result.
 */
using System.Net;
using System.Net.Http;
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Tasks.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Tasks.Request;
using Mellatra.Core.Infrastructure;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

#nullable enable
namespace Mellatra.Core.Data.Repositories.Tasks.DataSources;
public class TaskApiDataSource : ITaskApiDataSource, IDataSource
{
    private readonly INetworkService _networkService;
    public TaskApiDataSource(INetworkService networkService)
    {
        _networkService = networkService;
    }
    /// <summary>
    /// Returns null for a null request or a missing or non-OK response; on success the list is
    /// wrapped as the single item of a GetResponse, and an OK response with no body yields one
    /// empty TaskListData rather than null.
    /// </summary>
    public async Task<GetResponse<TaskListData>?> GetAsync(GetTaskListRequest request)
    {
        TaskListData table = new();

        if (request == null) return null;
        // Sends a GET with the filter enum cast to its integer value plus the page size and index
        // taken unchanged from the request.
        var networkRequest = new NetworkRequest
        {
            RequestMethod = HttpMethod.Get,
            ControllerName = "Task",
            OperationName = "GetTaskList",
            Parameters = new
            {
                Filter = (int)request.Filter,
                request.PageSize,
                request.PageIndex
            }
        };

        var response = await _networkService
            .InvokeNetworkRequestAsync<TaskListData, object>(networkRequest);

        if (response?.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }
        var taskListData = response.ResponseBody;
        if (taskListData is not null)
        {
            table = taskListData;
        }
        return new GetResponse<TaskListData>([table]);
    }
    /// <summary>
    /// Posts the task id to CompleteTask; a non-OK status gives null, while an OK response with no
    /// body still gives a GetByIdResponse wrapping null.
    /// </summary>
    public async Task<GetByIdResponse<TaskItemData>?> CompleteTaskAsync(Guid id)
    {
        var networkRequest = new NetworkRequest
        {
            RequestMethod = HttpMethod.Post,
            ControllerName = "Task",
            OperationName = "CompleteTask",
            Parameters = new
            {
                id
            }
        };

        var response = await _networkService
            .InvokeNetworkRequestAsync<TaskItemData, object>(networkRequest);

        if (response.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }

        return new GetByIdResponse<TaskItemData>(response.ResponseBody);
    }
    
    /// <summary>
    /// Mirrors CompleteTaskAsync against UnCompleteTask, with the same status and null handling.
    /// </summary>
    public async Task<GetByIdResponse<TaskItemData>?> UnCompleteTaskAsync(Guid id)
    {
        var networkRequest = new NetworkRequest
        {
            RequestMethod = HttpMethod.Post,
            ControllerName = "Task",
            OperationName = "UnCompleteTask",
            Parameters = new
            {
                id
            }
        };

        var response = await _networkService
            .InvokeNetworkRequestAsync<TaskItemData, object>(networkRequest);

        if (response.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }

        return new GetByIdResponse<TaskItemData>(response.ResponseBody);
    }
}
