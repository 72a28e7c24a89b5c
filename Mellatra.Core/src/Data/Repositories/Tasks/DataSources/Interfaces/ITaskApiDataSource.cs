/*
 * Task source on the API side. It provides a list query plus complete and un-complete calls by
 * Guid, and each call returns the changed task in a get-by-id response.
 */
using System;
using System.Threading.Tasks;

using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Tasks.Request;
using Mellatra.Core.Infrastructure;

namespace Mellatra.Core.Data.Repositories.Tasks.DataSources.Interfaces;

public interface ITaskApiDataSource : IDataSource
{
    Task<GetResponse<TaskListData>> GetAsync(GetTaskListRequest request);

    Task<GetByIdResponse<TaskItemData>> CompleteTaskAsync(Guid id);

    Task<GetByIdResponse<TaskItemData>> UnCompleteTaskAsync(Guid id);
}
