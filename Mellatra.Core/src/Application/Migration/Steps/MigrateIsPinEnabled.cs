/*
 * Migration step at version 11 that moves the IsPinEnabled value from UserPreferences into secure
 * storage under the same key.
 */
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace Mellatra.Core.Application.Migration.Steps;

public class MigrateIsPinEnabled : IMigrateIsPinEnabled
{
    #region Private Members

    private readonly ISharedPreferencesService _sharedPreferencesService;
    private readonly ISecureStorageService _secureStorageService;

    #endregion

    #region Properties

    public int Version => 11;
    
    #endregion

    #region Constructors

    public MigrateIsPinEnabled(ISharedPreferencesService sharedPreferencesService, ISecureStorageService secureStorageService)
    {
        _sharedPreferencesService = sharedPreferencesService;
        _secureStorageService = secureStorageService;
    }

    #endregion

    #region Service Methods

    public async Task MigrateAsync()
    {
        var isPinEnabled = _sharedPreferencesService.GetString(
            "IsPinEnabled",
            "UserPreferences");

        // A missing or empty value means there is nothing to move, yet the step still counts as
        // done.
        if (string.IsNullOrEmpty(isPinEnabled)) 
        {
            return;
        }
        
        // The value is written to secure storage before the preference is removed. A failed write
        // therefore throws before the deletion and keeps the value for a retry.
        await _secureStorageService.SetAsync(
            "IsPinEnabled",
            isPinEnabled);
        
        _sharedPreferencesService.Remove(
            "IsPinEnabled",
            "UserPreferences");
    }

    #endregion
}
