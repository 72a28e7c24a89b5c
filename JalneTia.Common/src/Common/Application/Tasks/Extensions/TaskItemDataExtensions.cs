/*
 * Converts TaskItemData into TaskItemEntity by copying its scalar fields and reducing the task
 * category object to its id. A null item returns null, and a missing category gives a null
 * TaskCategoryId.
 */
using Mellatra.Core.Application.Tasks.Models;

namespace JalneTia.Common.Application.Tasks.Extensions;

public static class TaskItemDataExtensions
{
    public static TaskItemEntity ToEntity(this TaskItemData taskItem)
    {
        if (taskItem is null)
            return null;
        
        // Only the members set here are copied; all other entity members keep their defaults.
        return new TaskItemEntity
        {
            Id = taskItem.Id,
            CreatedBy = taskItem.CreatedBy,
            CreatedOn = taskItem.CreatedOn,
            Description = taskItem.Description,
            DueDate = taskItem.DueDate,
            CompletedOn = taskItem.CompletedOn,
            TaskCategoryId = taskItem.TaskCategory?.Id,
        };
    }
}
