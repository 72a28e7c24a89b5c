/*
 * Declares the application-level task operations for listing, fetching, completing, reopening,
 * adding, updating and deleting tasks by Guid id. The methods return plain task data rather than
 * the response wrappers used by ITaskRepository.
 */
using System;
using System.Threading.Tasks;

using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Tasks.Request;

namespace Mellatra.Core.Application.Tasks.Interfaces;

public interface ITaskService
{
    Task<TaskListData> GetTasksAsync(GetTaskListRequest request);

    Task<TaskItemData> GetTaskAsync(Guid id);

    Task<TaskItemData> CompleteTaskAsync(Guid id);

    Task<TaskItemData> UnCompleteTaskAsync(Guid id);

    Task<TaskItemData> AddTaskAsync(TaskItemData taskItem);

    Task<TaskItemData> UpdateTaskAsync(TaskItemData taskItem);

    Task<bool> DeleteTaskAsync(Guid id);
}
