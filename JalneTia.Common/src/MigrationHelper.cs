using Mellatra.Core;
using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace JalneTia;

/// <summary>
/// Upgrades stored user settings step by step and moves sign-in data between storage formats.
/// </summary>
public class MigrationHelper
{
    private readonly ILegacySecureStorageService _legacySecureStorage;
    private readonly ISecureStorageService _secureStorage;
    private readonly ISharedPreferencesService _sharedPreferencesService;

    const string HasAppBeenOpenedKey = "HasAppBeenOpened";

    Dictionary<int, Action> _migrationActions;
    int _latestSettingsVersion;

    public MigrationHelper()
    {
        _legacySecureStorage = AppContext.GetService<ILegacySecureStorageService>();
        _secureStorage = AppContext.GetService<ISecureStorageService>();
        _sharedPreferencesService = AppContext.GetService<ISharedPreferencesService>();

        Initialize();
    }

    void Initialize()
    {
        _latestSettingsVersion = AppSettings.CurrentSettingVersion;
        _migrationActions = new Dictionary<int, Action>();

        PrepareVersionUpgradeDictionary();
    }

    public void RunMigrationTool()
    {
        // Each migration whose version is above the stored version runs once, in ascending order,
        // and the stored version is written after each step.
        int currentSettingVersion = AppContext.Current.UserSettings.SettingVersion;

        // nothing to do if the settings are up-to-date
        if (currentSettingVersion >= _latestSettingsVersion)
            return;

        // sort ascending setting versions to be updated
        var sortedSettingsVersions = _migrationActions.Keys.ToList();
        // Dictionary keys have no set order, so they are sorted to make sure the upgrades run in
        // ascending version order.
        sortedSettingsVersions.Sort();

        // run and record all setting version upgrades since last known version
        foreach (var settingVersion in sortedSettingsVersions)
        {
            if (settingVersion <= currentSettingVersion)
                continue;

            if (_migrationActions.TryGetValue(settingVersion, out var action))
            {
                if (action != null)
                    action();

                // The version is recorded after each step, so if a later step throws, the next
                // launch resumes from the step that failed.
                AppContext.Current.UserSettings.SettingVersion = settingVersion;
            }
        }
    }

    void PrepareVersionUpgradeDictionary()
    {
        // A new upgrade needs a key here above every existing key;
        // AppSettings.CurrentSettingVersion must be at least that key for the step to run.
        _migrationActions.Add(1, UpgradeToVersion1Script);
        _migrationActions.Add(7, UpgradeToVersion7Script);
    }

    void UpgradeToVersion1Script()
    {
        // A stored login ID that is not a GUID turns on the PIN setting; an empty ID or a GUID
        // leaves it unchanged.
        if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.LoginID) && !Guid.TryParse(AppContext.Current.UserSettings.LoginID, out var loginId))
            AppContext.Current.UserSettings.SetPinEnabled(true, true);
    }

    void UpgradeToVersion7Script()
    {
        // Migration the double negative for review prompt to a single value
        var shouldNotPromptForReview = UserSettingsHelper.GetValue<string>("ShouldNotPromptForReview");
        // Update the value
        UserSettingsHelper.SetValue<string>("DisablePromptForReview", shouldNotPromptForReview);
        // Reload the settings
        UserSettings.Load();
    }

    public static void MigrateSensitiveDataToSecureStorage()
    {
        // This runs only on the first launch; the flag is set below before any value is moved, so
        // a crash during the migration does not repeat it.
        bool hasAppBeenOpened = UserSettingsHelper.GetValue<bool>(HasAppBeenOpenedKey);

        // App has already been run, so return to prevent migration again
        if (hasAppBeenOpened)
            return;

        // Set default values to indicate no user is logged in
        AppContext.Current.UserSettings.LoginID = string.Empty;
        AppContext.Current.UserSettings.SessionID = string.Empty;
        UserSettingsHelper.SetSecureValue("DeviceId", string.Empty);
        UserSettingsHelper.SetValue(HasAppBeenOpenedKey, true);

        // Migrate login id from legacy settings to current settings
        var loginId = UserSettingsHelper.GetValue<string>("LoginID");

        if (!string.IsNullOrEmpty(loginId))
        {
            AppContext.Current.UserSettings.LoginID = loginId;
            UserSettingsHelper.SetValue("LoginID", string.Empty);
        }

        // Migrate session id from legacy settings to current settings
        var sessionId = UserSettingsHelper.GetValue<string>("SessionID");

        if (!string.IsNullOrEmpty(sessionId))
        {
            AppContext.Current.UserSettings.SessionID = sessionId;
            UserSettingsHelper.SetValue("SessionID", string.Empty);
        }

        // Migrate deviceId from imported dictionary format into the new single value version
        var allKeys = ServiceManager.ApplicationInfoService.GetAllKeys();
        // Any key ending in ".DeviceId" is folded into one JSON dictionary that is kept under the
        // secure "DeviceId" key.
        var deviceIdImportKeys = allKeys.Where(k => k.EndsWith(".DeviceId")).ToList();

        if (deviceIdImportKeys.Any())
        {
            var dictionary = new Dictionary<string, string>();

            foreach (var deviceIdImportKey in deviceIdImportKeys)
            {
                var key = UserSettingsHelper.GetValue<string>(deviceIdImportKey);

                if (!string.IsNullOrEmpty(key))
                {
                    dictionary.Add(deviceIdImportKey, key);
                    UserSettingsHelper.SetValue(deviceIdImportKey, string.Empty);
                }
            }

            // An empty dictionary is written as "{}" if every matching key was empty.
            UserSettingsHelper.SetSecureValue("DeviceId", JsonConvert.SerializeObject(dictionary));
        }
    }

    public async Task MigrateSecureStorageToMauiAsync()
    {
        // If migration has already been performed, do not perform migration again
        if (_sharedPreferencesService.GetBoolean("MigrateLegacySecureStorage", "UserPreferences").GetValueOrDefault())
            return;

        // Empty or missing legacy values are skipped, so nothing blank overwrites a value already
        // in the new store.
        await MigrateSecureSettingAsync("LoginID");
        await MigrateSecureSettingAsync("SessionID");
        await MigrateSecureSettingAsync("DeviceId");

        // Settings are not auto-reloaded based on changes to underlying storage, so they need to be reloaded
        AppContext.Current.ReloadUserSettings();

        // Remove legacy secure storage values as they've been migrated to new secure storage
        _legacySecureStorage.RemoveAll();
        // The done flag is set last, so a failure before this point makes the whole migration run
        // again on the next launch.
        _sharedPreferencesService.SetBoolean("MigrateLegacySecureStorage", true, "UserPreferences");
    }

    private async Task MigrateSecureSettingAsync(string settingName)
    {
        var value = await _legacySecureStorage.GetAsync(settingName);

        if(!string.IsNullOrEmpty(value))
        {
            await _secureStorage.SetAsync(settingName, value);
        }
    }
}
