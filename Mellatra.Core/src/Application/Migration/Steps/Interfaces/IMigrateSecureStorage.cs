/*
 * Empty, so this migration step differs from other ISettingsMigrationStep types only by type.
 */
namespace Mellatra.Core.Application.Migration.Steps.Interfaces;

public interface IMigrateSecureStorage : ISettingsMigrationStep;
