/*
 * Reports the app's version name, build number, whether MainActivity is active, and the keys in
 * its shared preferences, reading package data through the MainActivity passed to the constructor.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace JalneTia
{
    public class MonoDroidApplicationInfoService : IApplicationInfoService
    {
        private readonly MainActivity _mainActivity;

        public string AppVersion => GetPackageInfo().VersionName;
        public string BuildNumber => GetPackageInfo().LongVersionCode.ToString();

        public bool IsApplicationActive => MainActivity.IsActive;

        public MonoDroidApplicationInfoService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
        }

        public bool IsVersionCurrent(string requiredVersion)
        {
            // Both strings must parse for a comparison. If either fails, the version counts as
            // current.
            bool parseResult = Version.TryParse(AppVersion, out var runningVersion);
            parseResult &= Version.TryParse(requiredVersion, out var requiredVersionParsed);

            if (!parseResult)
            {
                return true;
            }

            // System.Version compares component by component, so "1.2.10" >= "1.2.9" is true,
            // unlike an ordinal string comparison.
            return runningVersion >= requiredVersionParsed;
        }

        public List<string> GetAllKeys()
        {
            // Opens the private preferences file whose name comes from MainActivity.Instance, but
            // reads it through the injected activity.
            return _mainActivity.GetSharedPreferences(MainActivity.Instance.SharedPreferenceFileName, FileCreationMode.Private).All.Keys.ToList();
        }

        private Android.Content.PM.PackageInfo GetPackageInfo()
        {
            var appPackageName = _mainActivity.PackageName;
            var manager = _mainActivity.PackageManager;

            // From API 33 the GetPackageInfo overload takes PackageInfoFlags. Earlier versions use
            // the plain integer flags overload.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return manager.GetPackageInfo(appPackageName, 0);
            }

            return manager.GetPackageInfo(appPackageName, Android.Content.PM.PackageManager.PackageInfoFlags.Of(0));
        }
    }
}
