/*
 * Brings stored settings up to date by running versioned migration steps in order. It first
 * unifies any legacy platform bucket. It then moves the settings version from the legacy string
 * key into an integer in the MigrationPreferences bucket, so the version read afterwards also
 * covers older installs. With no version at all, the install is treated as new: the version jumps
 * to the highest step and secure storage is wiped. Otherwise each step newer than the stored
 * version runs, and the version is saved after each one.
 */
using Microsoft.Extensions.DependencyInjection;
using Mellatra.Core.Application.Migration.Interfaces;
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace Mellatra.Core.Application.Migration;

public class SettingsMigrationService : ISettingsMigrationService
{
    #region Private Members

    private readonly IServiceProvider _serviceProvider;

    private readonly ISharedPreferencesService _sharedPreferencesService;
    private readonly IUnifyPlatformBucket _unifyPlatformBucket;
    private readonly ISecureStorageService _secureStorageService;

    #endregion

    #region Constructors

    public SettingsMigrationService(IServiceProvider serviceProvider, 
        ISharedPreferencesService sharedPreferencesService, 
        IUnifyPlatformBucket unifyPlatformBucket, 
        ISecureStorageService secureStorageService)
    {
        _serviceProvider = serviceProvider;
        _sharedPreferencesService = sharedPreferencesService;
        _unifyPlatformBucket = unifyPlatformBucket;
        _secureStorageService = secureStorageService;
    }
    #endregion

    #region Service Methods

    public async Task MigrateSettingsAsync()
    {
        await MigrateToUnifyBucketAsync();
        MigrateSettingsVersionToNewBucket();

        // Every step type must be registered in the service provider, because a null entry fails
        // as soon as its Version is read.
        var steps = GetMigrationSteps().OrderBy(step => step.Version).ToArray();

        var currentStep = GetCurrentMigrationVersion();

        if (currentStep is null)
        {
            var lastStep = steps.Max(step => step.Version);
            SetCurrentMigrationVersion(lastStep);
            
            OnNewInstall();
        }
        else
        { 
            
            // Steps at or below the stored version are skipped: with a stored 9, the step at 9 is
            // skipped while the step at 11 runs. Saving after each step means a failing step
            // leaves the version at the last completed one, so that step runs again next time.
            foreach (var step in steps)
            {
                if (currentStep >= step.Version)
                {
                    continue;
                }
                
                await step.MigrateAsync();
                SetCurrentMigrationVersion(step.Version);
            }
        }
    }

    #endregion

    #region Private Methods

    private List<ISettingsMigrationStep> GetMigrationSteps()
    {
        return
        [
            _serviceProvider.GetService<ICleanUpSensitiveDataFromSharedPreferences>()!,
            _serviceProvider.GetService<IMigrateSecureStorage>()!,
            _serviceProvider.GetService<IMigrateIsPinEnabled>()!,
        ];
    }
    
    private int? GetCurrentMigrationVersion()
    {
        return _sharedPreferencesService.GetInteger(
            "SettingVersion", 
            "MigrationPreferences");
    }

    private void SetCurrentMigrationVersion(int value)
    {
        _sharedPreferencesService.SetInteger(
            "SettingVersion", 
            value,
            "MigrationPreferences");
    }

    #endregion

    #region Helpers

    private async Task MigrateToUnifyBucketAsync()
    {
        await _unifyPlatformBucket.MigrateAsync();
    }

    /// <summary>
    /// Runs only when the new bucket has no version yet. A legacy value that is not a valid integer
    /// is left in place, and the install then counts as new. The version is written to the new
    /// bucket before the legacy key is removed.
    /// </summary>
    private void MigrateSettingsVersionToNewBucket()
    {
        var current = GetCurrentMigrationVersion();
        
        if (current.HasValue)
        {
            return;
        }

        const string key = "SettingVersion";
        const string legacyBucket = "UserPreferences";
        
        var hasValue = int.TryParse(_sharedPreferencesService.GetString(key, legacyBucket), out var value);

        if (!hasValue)
        {
            return;
        }

        SetCurrentMigrationVersion(value);
        _sharedPreferencesService.Remove(key, legacyBucket);
    }

    private void OnNewInstall()
    {
        ClearSecureStorage();
    }

    private void ClearSecureStorage()
    {
        _secureStorageService.Clear();
    }
    #endregion
}
