/*
 * Handles reads and writes of tasks and their staff assignments. GetByIdAsync loads a task from
 * the server and attaches it and its assignments to the domain context. Insert, update and delete
 * first change the context, then collect the task and its dirty related entities. Insert and
 * update validate that set and revert it on failure. Each write then submits the same set, and a
 * failed submission is passed to HandleErrors.
 */
using System.Net;
using System.Net.Http;
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Tasks.DataSources.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using JalneTia.Common.Application.Tasks.Extensions;
using JalneTia.Common.Data.Repositories.Legacy;

namespace JalneTia.Common.Data.Repositories.Tasks.DataSources;

/// <summary>
/// Validate, SubmitChangesAsync and HandleErrors are inherited from BaseLegacyDataSource.
/// </summary>
public class TaskLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper, INetworkService networkService,
    IRolePermissionService rolePermissionService) : BaseLegacyDataSource<TaskItemData>(domainContext, objectMapper), ITaskLegacyDataSource
{
    private readonly INetworkService _networkService = networkService;
    private readonly IRolePermissionService _rolePermissionService = rolePermissionService;
    public override string EntityName => nameof(TaskItemEntity);

    public override async Task<GetByIdResponse<TaskItemData>> GetByIdAsync(GetByIdRequest<Guid> request)
    {
        // A null request, a reply that is not OK and an empty body all return null rather than an
        // error response, so callers must check for null.
        if (request == null)
        {
            return null;
        }

        var networkRequest = new NetworkRequest
        {
            RequestMethod = HttpMethod.Get,
            ControllerName = "Task",
            OperationName = "GetTaskDetail",
            Parameters = new
            {
                taskId = request.Id
            }
        };

        var networkResponse = await _networkService.InvokeNetworkRequestAsync<TaskItemData, object>(networkRequest);

        // The null-conditional makes a missing response compare unequal to OK, so it also returns
        // null.
        if (networkResponse?.StatusCode != HttpStatusCode.OK)
        {
            return null;
        }

        var taskItem = networkResponse.ResponseBody;

        if (taskItem == null)
        {
            return null;
        }

        var dbEntity = taskItem.ToEntity();
        // Attaching makes the context track the server's copy of the task.
        _domainContext.TaskItems.Attach(dbEntity);

        if (taskItem.TaskStaffMembers != null)
        {
            _domainContext.TaskStaffMembers.AttachAll(taskItem.TaskStaffMembers.Select(tsm => tsm.ToEntity()));

            // Assignments of this task in the context whose Id is absent from the server list are
            // stale. For example, with A, B and C held locally and A and C returned, B is
            // detached. When the server sends no list at all, local assignments are left alone.
            var oldEntities = _domainContext.TaskStaffMembers
                .Where(entity => entity.TaskItemId == taskItem.Id && taskItem.TaskStaffMembers.All(tsm => tsm.Id != entity.Id)).ToList();

            _domainContext.TaskStaffMembers.DetachAll(oldEntities);
        }

        // Data is set through the initializer after null is passed to the constructor.
        return new GetByIdResponse<TaskItemData>(null, null)
        {
            Data = taskItem
        };
    }
    
    public override async Task<InsertResponse<TaskItemData>> InsertAsync(InsertRequest<TaskItemData> request)
    {
        // request.Data is dereferenced without a null check.
        var dbEntity = request.Data.ToEntity();
        _domainContext.TaskItems.Add(dbEntity);

        if (request.Data.TaskStaffMembers != null)
        {
            foreach (var taskStaffMember in request.Data.TaskStaffMembers)
            {
                _domainContext.TaskStaffMembers.Add(new TaskStaffMemberEntity
                {
                    Id = taskStaffMember.Id,
                    TaskItemId = request.Data.Id,
                    StaffMemberId = taskStaffMember.StaffMemberId
                });
            }
        }

        // The set is collected before validation so the same entities can be either reverted or
        // submitted.
        var modifiedEntities = GetModifiedTaskAndRelatedEntities(dbEntity);

        var isValid = Validate(dbEntity);
        if (!isValid)
        {
            var validationErrors = dbEntity.ValidationErrors
                .Select(error => new ValidationError(error.MemberNames, error.ErrorMessage)).ToArray();
            var validationResponse = new InsertResponse<TaskItemData>(null, validationErrors);
            _domainContext.RevertEntities(modifiedEntities);
            return validationResponse;
        }

        var networkResponse = await SubmitChangesAsync(modifiedEntities);

        // On success the caller's own data is echoed back, not a copy from the server.
        return networkResponse.Success
            ? new InsertResponse<TaskItemData>(request.Data, null)
            : new InsertResponse<TaskItemData>(null, HandleErrors(networkResponse.ExceptionReason, modifiedEntities));
    }

    public override async Task<UpdateResponse<TaskItemData>> UpdateAsync(UpdateRequest<Guid, TaskItemData> request)
    {
        // Update only looks for the task in the context and does not fetch it from the server; if
        // it is absent, the error is keyed on "Id".
        var task = _domainContext.TaskItems.FirstOrDefault(t => t.Id == request.Id);

        if (task == null)
        {
            return new UpdateResponse<TaskItemData>(null, new List<IError>
            {
                new ValidationError(new List<string> { "Id" }, AppStrings.TaskNotFound)
            });
        }

        // Only these four fields are copied from the request. A null TaskCategory clears the
        // category id.
        task.Description = request.Data.Description;
        task.DueDate = request.Data.DueDate;
        task.CompletedOn = request.Data.CompletedOn;
        task.TaskCategoryId = request.Data.TaskCategory?.Id;

        // Assignments change only for users who can dispatch jobs and only when a list is
        // supplied; otherwise existing assignments stay as they are.
        if (_rolePermissionService.CanDispatchJobs() && request.Data.TaskStaffMembers != null)
        {
            // An assignment is added only if its Id appears nowhere in the context, under any
            // task. ToList fixes the set before Add changes the collection.
            foreach (var taskStaffMember in request.Data.TaskStaffMembers.Where(tsm => _domainContext.TaskStaffMembers.All(entity => entity.Id != tsm.Id)).ToList())
            {
                _domainContext.TaskStaffMembers.Add(new TaskStaffMemberEntity
                {
                    Id = taskStaffMember.Id,
                    TaskItemId = task.Id,
                    StaffMemberId = taskStaffMember.StaffMemberId
                });
            }

            // For example, with A and B held for the task and B and C requested, C is added above
            // and A is removed here.
            var oldEntities = _domainContext.TaskStaffMembers
                .Where(entity => entity.TaskItemId == request.Id && request.Data.TaskStaffMembers.All(tsm => tsm.Id != entity.Id))
                .ToList();

            foreach (var taskStaffMemberEntity in oldEntities)
            {
                _domainContext.TaskStaffMembers?.Remove(taskStaffMemberEntity);
            }
        }

        // The set is collected after the additions and removals so both are submitted.
        var modifiedEntities = GetModifiedTaskAndRelatedEntities(task);

        var isValid = Validate(task);
        if (!isValid)
        {
            var validationErrors = task.ValidationErrors
                .Select(error => new ValidationError(error.MemberNames, error.ErrorMessage)).ToArray();
            var validationResponse = new UpdateResponse<TaskItemData>(null, validationErrors);
            _domainContext.RevertEntities(modifiedEntities);
            return validationResponse;
        }

        var networkResponse = await SubmitChangesAsync(modifiedEntities);

        return networkResponse.Success
            ? new UpdateResponse<TaskItemData>(request.Data, null)
            : new UpdateResponse<TaskItemData>(null, HandleErrors(networkResponse.ExceptionReason, modifiedEntities));
    }

    public override async Task<DeleteResponse> DeleteAsync(DeleteRequest<Guid> request)
    {
        var task = _domainContext.TaskItems.FirstOrDefault(t => t.Id == request.Id);
        if (task == null)
        {
            return new DeleteResponse(new List<IError>
            {
                new ValidationError(new List<string> { "Id" }, AppStrings.TaskNotFound)
            });
        }

        // The task's assignments are removed along with the task.
        _domainContext.TaskStaffMembers?.RemoveAll(task.TaskStaffMembers);
        _domainContext.TaskItems?.Remove(task);

        // Delete skips validation and submits directly.
        var modifiedEntities = GetModifiedTaskAndRelatedEntities(task);
        var networkResponse = await SubmitChangesAsync(modifiedEntities);

        return networkResponse.Success
            ? new DeleteResponse(null)
            : new DeleteResponse(HandleErrors(networkResponse.ExceptionReason, modifiedEntities));
    }

    /// <summary>
    /// After a delete conflict, task and assignment entities are marked Deleted; entities of other
    /// types are left unchanged.
    /// </summary>
    protected override void HandleDeleteConflictEntities(Entity[] entities)
    {
        entities.ForEach(entity =>
        {
            switch (entity)
            {
                case TaskItemEntity taskItemEntity:
                    taskItemEntity.EntityState = EntityState.Deleted;
                    break;
                case TaskStaffMemberEntity taskStaffMemberEntity:
                    taskStaffMemberEntity.EntityState = EntityState.Deleted;
                    break;
            }
        });
    }

    private Entity[] GetModifiedTaskAndRelatedEntities(TaskItemEntity taskItemEntity)
    {
        // Returns the task together with the dirty entities that point to it through TaskItemId.
        return _domainContext.GetRelatedDirtyEntities(taskItemEntity, nameof(TaskStaffMemberEntity.TaskItemId)).ToArray();
    }
}
