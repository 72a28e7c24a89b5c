/*
 * Tests the task list fetch of TaskService over a fake network that records the request it
 * receives and replies with a fixed status and body. The real service, repository and API data
 * source are chained over that fake.
 */
using System.Net;
using Mellatra.Core.Application.Tasks;
using Mellatra.Core.Application.Tasks.Enumerations;
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Tasks;
using Mellatra.Core.Data.Repositories.Tasks.DataSources;
using Mellatra.Core.Data.Repositories.Tasks.Request;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;
using Xunit;

namespace JalneTia.Tests;

public class ToDoListTests
{
    /// <summary>
    /// Keeps the last request and answers every request with the status and body given at
    /// construction; upload and download throw because these tests never call them.
    /// </summary>
    private class RecordingNetworkService(HttpStatusCode status, TaskListData body) : INetworkService
    {
        public NetworkRequest LastRequest { get; private set; }

        public bool CheckHasConnection() => true;

        public Task<NetworkResponse<TS, TE>> InvokeNetworkRequestAsync<TS, TE>(NetworkRequest request) where TS : class where TE : class
        {
            LastRequest = request;
            // `body as TS` yields null whenever the requested response type is not TaskListData.
            return Task.FromResult(new NetworkResponse<TS, TE> { StatusCode = status, ResponseBody = body as TS });
        }

        public Task<NetworkResponse<TS, TE>> InvokeUploadFileRequestAsync<TS, TE>(UploadFileRequest request) where TS : class where TE : class => throw new NotSupportedException();

        public Task<NetworkResponse<byte[], TE>> DownloadAsync<TE>(DownloadNetworkRequest request) where TE : class => throw new NotSupportedException();
    }

    /// <summary>
    /// The null arguments are dependencies that these tests leave out.
    /// </summary>
    private static TaskService CreateService(INetworkService network) =>
        new TaskService(null, new TaskRepository(new TaskApiDataSource(network), null));

    [Fact]
    public async Task ToDoList_GetTasks_AsksTheTaskListEndpointAndReturnsItsList()
    {
        var list = new TaskListData { TaskItems = [new TaskItemData { Id = Guid.NewGuid() }], TotalToDoTasks = 1 };
        var network = new RecordingNetworkService(HttpStatusCode.OK, list);

        var result = await CreateService(network).GetTasksAsync(new GetTaskListRequest { PageSize = 20, Filter = TaskListFilter.Done });

        // Same rather than Equal: the service returns the fake's response object itself.
        Assert.Same(list, result);
        Assert.Equal("Task", network.LastRequest.ControllerName);
        Assert.Equal("GetTaskList", network.LastRequest.OperationName);
    }

    [Fact]
    public async Task ToDoList_GetTasks_FailedCallGivesNoList()
    {
        // A 500 with no body; GetTasksAsync is expected to return null, not throw.
        var network = new RecordingNetworkService(HttpStatusCode.InternalServerError, null);

        Assert.Null(await CreateService(network).GetTasksAsync(new GetTaskListRequest()));
    }
}
