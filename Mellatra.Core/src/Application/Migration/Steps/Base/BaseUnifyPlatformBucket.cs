/*
 * Moves a platform-specific legacy preferences bucket into the shared UserPreferences bucket;
 * subclasses supply the legacy bucket name and its keys. MigrateAsync copies each key across and
 * deletes it from the legacy bucket. It then records settings version 8 if none exists, so
 * SettingsMigrationService treats the install as an upgrade and runs the steps above 8 instead of
 * wiping secure storage.
 */
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace Mellatra.Core.Application.Migration.Steps.Base;

public abstract class BaseUnifyPlatformBucket : IUnifyPlatformBucket
{
    #region Private Members

    private readonly ISharedPreferencesService _sharedPreferencesService;

    #endregion

    #region Abstract Properties

    public abstract string LegacyPlatformBucketName { get; }
    protected abstract List<string> GetAllLegacyKeys();

    #endregion

    #region Properties

    public string CurrentPlatformBucketName => "UserPreferences";

    #endregion

    #region Constructors

    protected BaseUnifyPlatformBucket(ISharedPreferencesService sharedPreferencesService)
    {
        _sharedPreferencesService = sharedPreferencesService;
    }
    #endregion
    
    #region Service Methods

    public async Task MigrateAsync()
    {
        // A subclass that returns no keys turns the whole migration into a no-op, including the
        // version backfill.
        if (!IsLegacyBucket())
        {
            return;
        }
        
        var keys = GetAllLegacyKeys();

        foreach (var key in keys)
        {
            var legacyValue = _sharedPreferencesService.GetString(key, LegacyPlatformBucketName);
            var currentValue = _sharedPreferencesService.GetString(key, CurrentPlatformBucketName);

            // A non-empty value already in the current bucket wins, and the legacy copy is removed
            // either way.
            if (string.IsNullOrEmpty(currentValue))
            {
                _sharedPreferencesService.SetString(key, legacyValue, CurrentPlatformBucketName);
            }
            
            _sharedPreferencesService.Remove(key, LegacyPlatformBucketName);
        }
        
        BackFillSettingVersion();
        
        await Task.CompletedTask;
    }

    private bool IsLegacyBucket()
    {
        return GetAllLegacyKeys().Any();
    }

    private void BackFillSettingVersion()
    {
        var version = _sharedPreferencesService.GetString(
            "SettingVersion",
            "UserPreferences");
        
        if (string.IsNullOrEmpty(version))
        {
            _sharedPreferencesService.SetString(
                "SettingVersion",
                8.ToString(),
                "UserPreferences");
        }
    }
    #endregion
}
