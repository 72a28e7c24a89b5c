/*
 * Repository for tasks covering the list, fetch, completion toggles, insert, update and delete. It
 * uses the shared Guid-keyed request types and returns response wrappers.
 */
using System;
using System.Threading.Tasks;

using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Tasks.Request;

namespace Mellatra.Core.Data.Repositories.Tasks.Interfaces;

public interface ITaskRepository
{
    /// <summary>
    /// Reads from the API unless the caller passes DataSource.Legacy.
    /// </summary>
    Task<GetResponse<TaskListData>> GetTasksAsync(GetTaskListRequest request, DataSource source = DataSource.Api);

    Task<GetByIdResponse<TaskItemData>> GetByIdAsync(GetByIdRequest<Guid> request);

    /// <summary>
    /// Complete and un-complete take a bare Guid instead of a request object, like the API task
    /// source.
    /// </summary>
    Task<GetByIdResponse<TaskItemData>> CompleteTaskAsync(Guid id);

    Task<GetByIdResponse<TaskItemData>> UnCompleteTaskAsync(Guid id);

    Task<InsertResponse<TaskItemData>> InsertAsync(InsertRequest<TaskItemData> request);

    Task<UpdateResponse<TaskItemData>> UpdateAsync(UpdateRequest<Guid, TaskItemData> request);

    Task<DeleteResponse> DeleteAsync(DeleteRequest<Guid> request);
}
