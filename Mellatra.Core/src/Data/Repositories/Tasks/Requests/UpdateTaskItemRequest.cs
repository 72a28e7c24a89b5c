/*
 * Update request carrying a task item's Guid key and its new TaskItemData.
 */
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Common.Request;

namespace Mellatra.Core.Data.Repositories.Tasks.Requests;

public class UpdateTaskItemRequest : UpdateRequest<Guid, TaskItemData>
{
}
