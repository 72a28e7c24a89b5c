/*
 * Runs settings migration as one asynchronous operation.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Application.Migration.Interfaces;

public interface ISettingsMigrationService
{
    Task MigrateSettingsAsync();
}
