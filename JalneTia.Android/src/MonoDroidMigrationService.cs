/*
 * Moves sensitive data to secure storage, then migrates user settings from existing Android
 * shared-preference files into the app's own preference file. Migration is skipped when the app's
 * file already exists. Otherwise each XML file in the shared_prefs folder that holds a LoginID,
 * SessionID or SessionExpiresOn entry is read into a dictionary, and the one with the latest
 * session expiry is chosen. Its entries are written as strings, and then user settings are
 * reloaded. If the migration throws, the error is reported and every file in shared_prefs is
 * deleted.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using Android.Content;
using Java.IO;
using JalneTia.Common;

namespace JalneTia
{
    public class MonoDroidMigrationService : IMigrationService
    {
        private MainActivity _mainActivity;
        /// <summary>
        /// Key names, any one of which marks a preference file as holding user settings to migrate.
        /// </summary>
        private readonly string[] minimumMellatraSharedPrefAttribute = new string[] { "LoginID", "SessionID", "SessionExpiresOn" };

        public MonoDroidMigrationService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
        }

        public void MigrateSettingFiles()
        {
            MigrationHelper.MigrateSensitiveDataToSecureStorage();
            try
            {
                BeginMigrateSettingFiles();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);
                // Deletes every file in the folder, not only the files recognised as user
                // settings.
                ClearAllSharedPreferences();
            }
        }

        private void ClearAllSharedPreferences()
        {
            var fileNames = GetAllSharedPreferenceFileNames();
            if (fileNames == null || !fileNames.Any()) return;
            foreach (var fileName in fileNames)
            {
                DeleteSharedPreference(fileName);
            }
        }

        /// <summary>
        /// Each deletion reports its own errors without rethrowing, so one failing file does not
        /// stop the loop over the rest.
        /// </summary>
        private void DeleteSharedPreference(string fileName)
        {
            try
            {
                var sharedPrefsPath = "shared_prefs";
                var sharedPrefsDir = new Java.IO.File(_mainActivity.ApplicationInfo.DataDir, sharedPrefsPath);
                if (!sharedPrefsDir.Exists() || !sharedPrefsDir.IsDirectory) return;
                var file = new Java.IO.File(_mainActivity.ApplicationInfo.DataDir + "/" + sharedPrefsPath, fileName);
                if (!file.Exists() || file.IsDirectory) return;
                file.Delete();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);
            }
        }

        private void BeginMigrateSettingFiles()
        {
            var preferenceFileNames = GetAllSharedPreferenceFileNames();
            if (preferenceFileNames == null || !preferenceFileNames.Any()) return;
            // If the app's own file is already present, nothing is read or written.
            if (ContainsSharedPreferenceFile(preferenceFileNames)) return;
            var qualifiedUserSettings = new List<Dictionary<string, string>>();
            foreach (var fileName in preferenceFileNames)
            {
                var userSetting = ReadPreferenceFile(fileName);
                if (userSetting != null)
                    qualifiedUserSettings.Add(userSetting);
            }
            if (!qualifiedUserSettings.Any()) return;
            var userSettings = GetUpToDateUserSettings(qualifiedUserSettings);
            if (userSettings == null) return;
            ConstructNewSharedPreferences(userSettings);
        }

        private bool ContainsSharedPreferenceFile(string[] fileNames)
        {
            var fullFileName = MainActivity.Instance.SharedPreferenceFileName + ".xml";
            return fileNames.Any(fileName => fileName.Equals(fullFileName, StringComparison.OrdinalIgnoreCase));
        }

        private void ConstructNewSharedPreferences(Dictionary<string, string> userSettings)
        {
            foreach (var key in userSettings.Keys)
            {
                if (key == null || !userSettings.TryGetValue(key, out var value)) continue;
                SetAppSettings(key, value);
            }
            // The reload runs after all keys are committed, so it reads the migrated values.
            AppContext.Current.ReloadUserSettings();
        }

        private Dictionary<string, string> GetUpToDateUserSettings(List<Dictionary<string, string>> qualifiedUserSettings)
        {
            Dictionary<string, string> dictionaryToReturn = null;
            string sessionExpiresOnToReturn = null;
            // A single candidate is returned whether or not it has a SessionExpiresOn entry.
            if (qualifiedUserSettings.Count == 1)
                return qualifiedUserSettings.FirstOrDefault();
            var sessionExpiresOnKey = "SessionExpiresOn";
            foreach (var userSetting in qualifiedUserSettings)
            {
                // Candidates without SessionExpiresOn are skipped. If none has it, null is
                // returned and nothing is migrated.
                if (!userSetting.TryGetValue(sessionExpiresOnKey, out var sessionExpiresOn)) 
                    continue;
                if (sessionExpiresOnToReturn == null)
                {
                    dictionaryToReturn = userSetting;
                    sessionExpiresOnToReturn = sessionExpiresOn;
                }
                else
                {
                    // A value that fails to parse becomes DateTime.MinValue, so it never beats an
                    // earlier candidate. A later candidate replaces the current one only when its
                    // date is strictly later, so on a tie the first one read is kept.
                    DateTime.TryParse(sessionExpiresOn, out var newDate);
                    DateTime.TryParse(sessionExpiresOnToReturn, out var existingDate);
                    if (newDate <= existingDate) continue;
                    sessionExpiresOnToReturn = sessionExpiresOn;
                    dictionaryToReturn = userSetting;
                }
            }
            return dictionaryToReturn;
        }

        private bool IsMellatraUserSetting(XDocument xmlDocument)
        {
            // True when any element of the document has a name attribute equal to one of the three
            // marker keys.
            return xmlDocument.Root.Descendants().Any(settingDescendant => settingDescendant
                .Attributes().Where(attr => attr.Name == "name")
                .Any(name => minimumMellatraSharedPrefAttribute.Contains(name.Value)));
        }

        private XDocument GetXmlDocument(string settingFileSource)
        {
            var xmlDocument = XDocument.Load(System.IO.Path.Combine(_mainActivity.ApplicationInfo.DataDir, "shared_prefs", settingFileSource));
            return xmlDocument;
        }

        private Dictionary<string, string> ConstructUserSettingDictionary(XDocument xmlDocument)
        {
            var dictionaryToReturn = new Dictionary<string, string>();
            // Android stores typed entries such as booleans and ints in a value attribute and
            // strings as element text. Both end up as strings here.
            foreach (var settingDescendant in xmlDocument.Root.Descendants())
            {
                var firstSettingDescendant = settingDescendant.Attributes().FirstOrDefault(attr => attr.Name == "name");
                if (firstSettingDescendant != null)
                    dictionaryToReturn.Add(firstSettingDescendant.Value, settingDescendant.Attribute("value")?.Value ?? settingDescendant.Value);
            }
            return dictionaryToReturn;
        }

        private Dictionary<string, string> ReadPreferenceFile(string settingFileSource)
        {
            try
            {
                var xmlDocument = GetXmlDocument(settingFileSource);
                if (!IsMellatraUserSetting(xmlDocument)) return null;
                return ConstructUserSettingDictionary(xmlDocument);
            }
            catch
            {
                return null;
            }
        }

        private string[] GetAllSharedPreferenceFileNames()
        {
            var sharedPrefsPath = "shared_prefs";
            var sharedPrefsDir = new Java.IO.File(_mainActivity.ApplicationInfo.DataDir, sharedPrefsPath);
            if (!sharedPrefsDir.Exists() || !sharedPrefsDir.IsDirectory) return null;
            // The listing holds bare file names, which is why the app's own file is matched with
            // the .xml suffix added.
            return sharedPrefsDir.List();
        }

        private void SetAppSettings(string key, string value)
        {
            // Each key is written through its own editor and committed synchronously, so settings
            // are stored with one write per key.
            var settingsEditor = GetSettings().Edit();
            settingsEditor.PutString(key, value);
            settingsEditor.Commit();
        }

        private ISharedPreferences GetSettings()
        {
            return _mainActivity.GetSharedPreferences(MainActivity.Instance.SharedPreferenceFileName, FileCreationMode.Private);
        }
    }
}
