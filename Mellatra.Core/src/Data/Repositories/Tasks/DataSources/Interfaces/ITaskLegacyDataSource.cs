/*
 * Adds no members; it gives ILegacyDataSource over TaskItemData its own type.
 */
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Common.Interfaces;

namespace Mellatra.Core.Data.Repositories.Tasks.DataSources.Interfaces;

public interface ITaskLegacyDataSource : ILegacyDataSource<TaskItemData>;
