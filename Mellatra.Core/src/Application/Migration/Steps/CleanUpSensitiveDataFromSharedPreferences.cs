/*
 * Migration step at version 9 that deletes a fixed set of four keys from the UserPreferences
 * bucket. It runs only for installs whose stored settings version is below 9. The work is
 * synchronous, and awaiting a completed task only satisfies the async step interface.
 */
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace Mellatra.Core.Application.Migration.Steps;

public class CleanUpSensitiveDataFromSharedPreferences : ICleanUpSensitiveDataFromSharedPreferences
{
    #region Private Members

    private readonly ISharedPreferencesService _sharedPreferencesService;
    private readonly IDeviceInfoService _deviceInfoService;

    #endregion

    #region Properties

    /// <summary>
    /// Compared with the stored settings version to decide whether this step runs.
    /// </summary>
    public int Version => 9;
    
    #endregion

    public CleanUpSensitiveDataFromSharedPreferences(ISharedPreferencesService sharedPreferencesService, IDeviceInfoService deviceInfoService)
    {
        _sharedPreferencesService = sharedPreferencesService;
        _deviceInfoService = deviceInfoService;
    }

    #region Service Methods

    public async Task MigrateAsync()
    {
        var keysToRemove = new[]
        {
            "LoginID", 
            "SessionID", 
            "SessionExpiresOn", 
            "HasAppBeenOpenedKey"
        };
        
        foreach (var key in keysToRemove)
        {
            _sharedPreferencesService.Remove(key, "UserPreferences");
        }
        
        await Task.CompletedTask;
    }

    #endregion
}
