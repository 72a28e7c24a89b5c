/*
 * Gives the application one entry point for tasks while splitting the work across two data
 * sources: list reads and completion toggles go to the API source, and single reads, inserts,
 * updates and deletes go to the legacy source. Calls pass through without mapping, so results,
 * including the nulls the API source returns on failure, reach callers unchanged.
 */
#nullable enable
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Tasks.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Tasks.Interfaces;
using Mellatra.Core.Data.Repositories.Tasks.Request;

namespace Mellatra.Core.Data.Repositories.Tasks;

public class TaskRepository : ITaskRepository
{
    private readonly ITaskApiDataSource _taskApiDataSource;
    private readonly ITaskLegacyDataSource _taskLegacyDataSource;

    public TaskRepository(ITaskApiDataSource taskApiDataSource, ITaskLegacyDataSource taskLegacyDataSource)
    {
        _taskApiDataSource = taskApiDataSource;
        _taskLegacyDataSource = taskLegacyDataSource;
    }

    /// <summary>
    /// Only DataSource.Api is handled; passing any other source value throws
    /// ArgumentOutOfRangeException instead of falling back to the legacy source.
    /// </summary>
    public async Task<GetResponse<TaskListData>> GetTasksAsync(GetTaskListRequest request,
        DataSource source = DataSource.Api)
    {
        return source switch
        {
            DataSource.Api => await _taskApiDataSource.GetAsync(request),
            _ => throw new ArgumentOutOfRangeException(nameof(source), source, null)
        };
    }

    public Task<GetByIdResponse<TaskItemData>> GetByIdAsync(GetByIdRequest<Guid> request)
    {
        return _taskLegacyDataSource.GetByIdAsync(request);
    }

    /// <summary>
    /// Complete and uncomplete take a bare Guid rather than a request object, and the API source
    /// posts only that id.
    /// </summary>
    public Task<GetByIdResponse<TaskItemData>> CompleteTaskAsync(Guid id)
    {
        return _taskApiDataSource.CompleteTaskAsync(id);
    }

    public Task<GetByIdResponse<TaskItemData>> UnCompleteTaskAsync(Guid id)
    {
        return _taskApiDataSource.UnCompleteTaskAsync(id);
    }

    public Task<InsertResponse<TaskItemData>> InsertAsync(InsertRequest<TaskItemData> request)
    {
        return _taskLegacyDataSource.InsertAsync(request);
    }

    public Task<UpdateResponse<TaskItemData>> UpdateAsync(UpdateRequest<Guid, TaskItemData> request)
    {
        return _taskLegacyDataSource.UpdateAsync(request);
    }

    public Task<DeleteResponse> DeleteAsync(DeleteRequest<Guid> request)
    {
        return _taskLegacyDataSource.DeleteAsync(request);
    }
}
