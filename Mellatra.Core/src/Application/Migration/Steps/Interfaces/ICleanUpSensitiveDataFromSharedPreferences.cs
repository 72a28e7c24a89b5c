/*
 * Adds no members, so this settings migration step gets its own distinct type.
 */
namespace Mellatra.Core.Application.Migration.Steps.Interfaces;

public interface ICleanUpSensitiveDataFromSharedPreferences : ISettingsMigrationStep;
