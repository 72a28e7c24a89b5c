/*
 * A settings migration step tagged with its version number.
 */
namespace Mellatra.Core.Application.Migration.Steps.Interfaces;

public interface ISettingsMigrationStep
{
    int Version { get; }
    
    Task MigrateAsync();
}
