/*
 * Reports the installed app version and foreground state, and stores string settings in private
 * Android shared preferences. The preferences file name comes from the MainActivity instance, and
 * version checks compare the installed version against a given one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalneTia.Common.ServiceInterfaces;

namespace JalneTia
{
    public class MonoDroidApplicationInfoService : IApplicationInfoService
    {
        private MainActivity _mainActivity;

        public string AppVersion => _mainActivity.PackageManager.GetPackageInfo(_mainActivity.PackageName, 0).VersionName;

        public bool IsApplicationActive => MainActivity.IsActive;

        public MonoDroidApplicationInfoService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
        }

        public bool IsVersionCurrent(string lastestVersion)
        {
            // Both values parse as Version: numeric comparison, so "2.10.0" counts as current
            // against "2.9.1".
            if (Version.TryParse(AppVersion, out var currentVersion) && Version.TryParse(lastestVersion, out var latestVersion))
            {
                return currentVersion >= latestVersion;
            }

            // Otherwise plain string order decides, so "2.10-beta" sorts before "2.9" and is not
            // current; a null latest version counts as current.
            return (AppVersion.CompareTo(lastestVersion) >= 0);
        }

        public string GetAppSetting(string key)
        {
            // Returns null for a key never set.
            return GetSettings().GetString(key, null);
        }

        public void SetAppSetting(string key, string value)
        {
            var settings = GetSettings().Edit();
            settings.PutString(key, value);
            // Commit writes synchronously before returning.
            settings.Commit();
        }

        private Android.Content.ISharedPreferences GetSettings()
        {
            return _mainActivity.GetSharedPreferences(MainActivity.Instance.SharedPreferenceFileName, Android.Content.FileCreationMode.Private);
        }

        public List<string> GetAllKeys()
        {
            return GetSettings().All.Keys.ToList();
        }
    }
}
