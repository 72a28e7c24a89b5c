// Stands in for Android.Content.PM (Mono.Android): PackageManager answers the app's own package info from its manifest; permissions, orientations and activity options.
using System.Xml.Linq;

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7,
        ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10, UserLandscape = 11, UserPortrait = 12, FullUser = 13, Locked = 14,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128,
        ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128, Permissions = 4096, Signatures = 64 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        [Obsolete] public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
        public long FirstInstallTime { get; set; }
        public long LastUpdateTime { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string DataDir { get; set; }
        public int TargetSdkVersion { get; set; }
        public Android.OS.Bundle MetaData { get; set; } = new Android.OS.Bundle();
        public ApplicationInfoFlags Flags { get; set; }
    }

    [Flags]
    public enum ApplicationInfoFlags { Debuggable = 2 }

    public class PackageManager : Java.Lang.Object
    {
        readonly Context _context;

        internal PackageManager(Context context) { _context = context; }

        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureCameraAny = "android.hardware.camera.any";
        public const string FeatureTelephony = "android.hardware.telephony";
        public const string FeatureLocationGps = "android.hardware.location.gps";

        public PackageInfo GetPackageInfo(string packageName, Android.Content.PM.PackageInfoFlags flags) => GetPackageInfo(packageName, (int)flags);

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // Only the app's own package is known to this stub; every other name throws, even when
            // Android would have it installed. Without a manifest, the code falls back to
            // versionCode 1 and versionName "1.0".
            if (packageName != _context.PackageName)
                throw new NameNotFoundException(packageName);
            var manifest = Manifest();
            var code = long.TryParse((string)manifest?.Attribute(Android + "versionCode"), out var c) ? c : 1;
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = (string)manifest?.Attribute(Android + "versionName") ?? "1.0",
                VersionCode = (int)code,
                LongVersionCode = code,
                ApplicationInfo = _context.ApplicationInfo,
            };
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, (int)flags.Value);

        public ApplicationInfo GetApplicationInfo(string packageName, Android.Content.PM.PackageInfoFlags flags) => GetPackageInfo(packageName, flags).ApplicationInfo;

        /// <summary>
        /// Fixed at true in this stub, so every feature, including camera, telephony and GPS, is
        /// reported present.
        /// </summary>
        public bool HasSystemFeature(string name) => true;
        public Permission CheckPermission(string permName, string packageName) => _context.CheckSelfPermission(permName);
        public Intent GetLaunchIntentForPackage(string packageName) => packageName == _context.PackageName ? new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetPackage(packageName) : null;
        /// <summary>
        /// Always empty here, and ResolveActivity always gives null, so no intent resolves to an
        /// activity.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, Android.Content.PM.PackageInfoFlags flags) => new List<ResolveInfo>();
        public ResolveInfo ResolveActivity(Intent intent, Android.Content.PM.PackageInfoFlags flags) => null;

        static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

        static XElement Manifest()
        {
            foreach (var dir in new[] { AppContext.BaseDirectory })
            {
                var path = System.IO.Path.Combine(dir, "AndroidManifest.xml");
                if (System.IO.File.Exists(path))
                    return XDocument.Load(path).Root;
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string name;
                try { name = asm.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith("AndroidManifest.xml", StringComparison.OrdinalIgnoreCase)); } catch { continue; }
                if (name != null)
                    using (var s = asm.GetManifestResourceStream(name))
                        return XDocument.Load(s).Root;
            }
            return null;
        }

        /// <summary>PackageManager.PackageInfoFlags (API 33): a flags value made with Of.</summary>
        public sealed class PackageInfoFlags : Java.Lang.Object
        {
            PackageInfoFlags(long value) { Value = value; }
            public long Value { get; }
            public static PackageInfoFlags Of(long value) => new PackageInfoFlags(value);
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }
}
