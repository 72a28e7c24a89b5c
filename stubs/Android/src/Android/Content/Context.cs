// Stands in for Android.Content Context and ContextWrapper (Mono.Android): hands out resources, strings, system services, preferences and folders, and records started activities, services and broadcasts.
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
    /// <summary>
    /// An abstract context whose resource helpers go through Resources, plus a wrapper that
    /// forwards every call to its base. When no base is attached, the wrapper falls back to
    /// Application.Context and then DeviceContext.Instance.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public const string AccessibilityService = "accessibility";
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string AudioService = "audio";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string KeyguardService = "keyguard";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string PrintService = "print";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";

        public abstract Resources Resources { get; }
        public abstract Context ApplicationContext { get; }
        public abstract string PackageName { get; }
        public abstract PackageManager PackageManager { get; }
        public abstract ContentResolver ContentResolver { get; }
        public abstract Resources.Theme Theme { get; }
        public abstract ApplicationInfo ApplicationInfo { get; }
        public abstract Java.IO.File FilesDir { get; }
        public abstract Java.IO.File CacheDir { get; }
        public Java.IO.File DataDir => new Java.IO.File(System.IO.Path.GetDirectoryName(FilesDir.AbsolutePath));
        public abstract Java.IO.File ExternalCacheDir { get; }
        public Android.Content.Res.AssetManager Assets => Resources.Assets;
        public virtual Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;

        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract void StartActivity(Intent intent);
        public abstract void StartActivity(Intent intent, Bundle options);
        public abstract ComponentName StartService(Intent service);
        public abstract ComponentName StartForegroundService(Intent service);
        public abstract bool StopService(Intent name);
        public abstract void SendBroadcast(Intent intent);
        public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);
        public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags);
        public abstract void UnregisterReceiver(BroadcastReceiver receiver);
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Java.IO.File GetExternalFilesDir(string type);
        public abstract Java.IO.File GetDir(string name, FileCreationMode mode);
        public abstract Java.IO.File GetDatabasePath(string name);
        public abstract Permission CheckSelfPermission(string permission);
        public abstract Permission CheckCallingOrSelfPermission(string permission);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public string GetString(int resId, params object[] formatArgs) => Resources.GetString(resId, formatArgs);
        /// <summary>
        /// Returns the plain string, so styling spans kept by Android's GetText are lost here.
        /// </summary>
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(Resources.GetString(resId));
        public Android.Graphics.Color GetColor(int id) => Resources.GetColor(id, Theme);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id, Theme);
        public ColorStateList GetColorStateList(int id) => Resources.GetColorStateList(id, Theme);
    }

    public class ContextWrapper : Context
    {
        Context _base;

        public ContextWrapper(Context @base) { _base = @base; }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context BaseContext => _base;
        /// <summary>
        /// Replaces any existing base here; Android throws if a base context is already set.
        /// </summary>
        protected virtual void AttachBaseContext(Context @base) => _base = @base;

        /// <summary>
        /// With a null base, Android's ContextWrapper fails on each call; this stub uses the
        /// fallbacks instead.
        /// </summary>
        Context Base => _base ?? Android.App.Application.Context ?? DeviceContext.Instance;

        public override Resources Resources => Base.Resources;
        public override Context ApplicationContext => Base.ApplicationContext;
        public override string PackageName => Base.PackageName;
        public override PackageManager PackageManager => Base.PackageManager;
        public override ContentResolver ContentResolver => Base.ContentResolver;
        public override Resources.Theme Theme => Base.Theme;
        public override ApplicationInfo ApplicationInfo => Base.ApplicationInfo;
        public override Java.IO.File FilesDir => Base.FilesDir;
        public override Java.IO.File CacheDir => Base.CacheDir;
        public override Java.IO.File ExternalCacheDir => Base.ExternalCacheDir;

        public override Java.Lang.Object GetSystemService(string name) => Base.GetSystemService(name);
        public override void StartActivity(Intent intent) => Base.StartActivity(intent);
        public override void StartActivity(Intent intent, Bundle options) => Base.StartActivity(intent, options);
        public override ComponentName StartService(Intent service) => Base.StartService(service);
        public override ComponentName StartForegroundService(Intent service) => Base.StartForegroundService(service);
        public override bool StopService(Intent name) => Base.StopService(name);
        public override void SendBroadcast(Intent intent) => Base.SendBroadcast(intent);
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Base.RegisterReceiver(receiver, filter);
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags) => Base.RegisterReceiver(receiver, filter, flags);
        public override void UnregisterReceiver(BroadcastReceiver receiver) => Base.UnregisterReceiver(receiver);
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Base.GetSharedPreferences(name, mode);
        public override Java.IO.File GetExternalFilesDir(string type) => Base.GetExternalFilesDir(type);
        public override Java.IO.File GetDir(string name, FileCreationMode mode) => Base.GetDir(name, mode);
        public override Java.IO.File GetDatabasePath(string name) => Base.GetDatabasePath(name);
        public override Permission CheckSelfPermission(string permission) => Base.CheckSelfPermission(permission);
        public override Permission CheckCallingOrSelfPermission(string permission) => Base.CheckCallingOrSelfPermission(permission);
    }

    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }
}

