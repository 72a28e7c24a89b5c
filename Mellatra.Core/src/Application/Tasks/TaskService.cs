/*
 * Turns task repository responses into plain task data for callers: reads, complete and
 * uncomplete, insert, update and delete. Most methods collapse a null response or any reported
 * error into a null result, so callers get null rather than error details. Adding a task first
 * asks the session provider for the current staff member, who is stamped as the creator.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.Sessions.Interfaces;
using Mellatra.Core.Application.Tasks.Interfaces;
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Tasks.Interfaces;
using Mellatra.Core.Data.Repositories.Tasks.Requests;
using Mellatra.Core.Data.Repositories.Tasks.Request;

namespace Mellatra.Core.Application.Tasks;

public class TaskService : ITaskService
{
    private readonly ISessionProvider _sessionProvider;
    private readonly ITaskRepository _taskRepository;

    public TaskService(ISessionProvider sessionProvider, ITaskRepository taskRepository)
    {
        _sessionProvider = sessionProvider;
        _taskRepository = taskRepository;
    }

    /// <summary>
    /// Always reads from the API source and returns the first entry of the collection, or null when
    /// the response or its collection is null or the collection is empty.
    /// </summary>
    public async Task<TaskListData?> GetTasksAsync(GetTaskListRequest request)
    {
        var response = await _taskRepository.GetTasksAsync(request, DataSource.Api);

        return response?.DataCollections?.FirstOrDefault();
    }

    public async Task<TaskItemData?> GetTaskAsync(Guid id)
    {
        var response = await _taskRepository.GetByIdAsync(new GetByIdRequest<Guid>
        {
            Id = id
        });

        // Any reported error yields null, even if data came back with it.
        if (response == null ||
            (response.Errors != null && response.Errors.Any()))
        {
            return null;
        }

        return response.Data;
    }

    public async Task<TaskItemData?> CompleteTaskAsync(Guid id)
    {
        var response = await _taskRepository.CompleteTaskAsync(id);

        if (response == null ||
            (response.Errors != null && response.Errors.Any()))
        {
            return null;
        }

        return response.Data;
    }

    public async Task<TaskItemData?> UnCompleteTaskAsync(Guid id)
    {
        var response = await _taskRepository.UnCompleteTaskAsync(id);

        if (response == null ||
            (response.Errors != null && response.Errors.Any()))
        {
            return null;
        }

        return response.Data;
    }

    /// <summary>
    /// Changes the passed item itself: it gets a fresh id, the local creation time and the session
    /// staff member as creator before insertion; the result is the inserted data, or null when the
    /// response or its data is null.
    /// </summary>
    public async Task<TaskItemData?> AddTaskAsync(TaskItemData taskItem)
    {
        var staffMember = await _sessionProvider.GetStaffMemberAsync();

        taskItem.Id = Guid.NewGuid();
        taskItem.CreatedOn = DateTime.Now;
        taskItem.CreatedBy = staffMember.Id;

        var response = await _taskRepository.InsertAsync(new InsertRequest<TaskItemData>()
        {
            Data = taskItem
        });

        return response?.Data;
    }

    public async Task<TaskItemData?> UpdateTaskAsync(TaskItemData taskItem)
    {
        // The id is copied from the item, so the item must already carry the id of the record to
        // update.
        var response = await _taskRepository.UpdateAsync(new UpdateTaskItemRequest()
        {
            Id = taskItem.Id,
            Data = taskItem
        });

        return response?.Data;
    }

    public async Task<bool> DeleteTaskAsync(Guid id)
    {
        var response = await _taskRepository.DeleteAsync(new DeleteTaskItemRequest
        {
            Id = id
        });

        return response?.Errors == null || !response.Errors.Any();
    }
}
