// Stands in for the Android implementations of the MAUI Essentials that the program calls (Microsoft.Maui.Essentials on
// net10.0 throws for them): Preferences and SecureStorage kept in the device's shared-preference files, AppInfo from the
// manifest, Connectivity, FileSystem and DeviceInfo of the device, MainThread on the main looper, the device's Clipboard, and Launcher, Browser
// and Share starting the view or send intent that another app takes. Install hands them
// to the MAUI statics (their SetDefault/SetCurrent are non-public), so the program's own services run on them.
using System.Globalization;
using System.Reflection;
using Android.Content;
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Host
{
    static class Essentials
    {
        public static void Install(AppManifest manifest)
        {
            var appInfo = new HostAppInfo(manifest);
            Set(typeof(AppInfo), "SetCurrent", appInfo);
            Set(typeof(Preferences), "SetDefault", new HostPreferences(manifest.Package + ".microsoft.maui.essentials.preferences"));
            Set(typeof(SecureStorage), "SetDefault", new HostSecureStorage(manifest.Package + ".microsoft.maui.essentials.securestorage"));
            Set(typeof(Connectivity), "SetCurrent", new HostConnectivity());
            Set(typeof(FileSystem), "SetCurrent", new HostFileSystem());
            Set(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
            Set(typeof(Launcher), "SetDefault", new HostLauncher());
            Set(typeof(Browser), "SetDefault", new HostLauncher());
            Set(typeof(Share), "SetDefault", new HostShare());
            Set(typeof(Clipboard), "SetDefault", new HostClipboard());
            typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(null, new object[] { (Func<bool>)(() => Looper.MainLooper.IsCurrentThread), (Action<Action>)(a => new Handler(Looper.MainLooper).Post(a)) });
        }

        static void Set(Type type, string method, object implementation) =>
            type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new[] { implementation });
    }

    /// <summary>Preferences as MAUI keeps them on Android: one shared-preferences file per shared name.</summary>
    sealed class HostPreferences : IPreferences
    {
        readonly string _defaultName;

        public HostPreferences(string defaultName) { _defaultName = defaultName; }

        ISharedPreferences Prefs(string sharedName) => Android.App.Application.Context.GetSharedPreferences(string.IsNullOrEmpty(sharedName) ? _defaultName : sharedName, FileCreationMode.Private);

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (this)
                return Prefs(sharedName).Contains(key);
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (this)
                Prefs(sharedName).Edit().Remove(key).Commit();
        }

        public void Clear(string sharedName = null)
        {
            lock (this)
                Prefs(sharedName).Edit().Clear().Commit();
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (this)
            {
                var editor = Prefs(sharedName).Edit();
                _ = value switch
                {
                    null => editor.Remove(key),
                    string s => editor.PutString(key, s),
                    bool b => editor.PutBoolean(key, b),
                    int i => editor.PutInt(key, i),
                    long l => editor.PutLong(key, l),
                    float f => editor.PutFloat(key, f),
                    double d => editor.PutString(key, d.ToString(CultureInfo.InvariantCulture)),
                    DateTime dt => editor.PutLong(key, dt.ToBinary()),
                    DateTimeOffset dto => editor.PutString(key, dto.ToString("O", CultureInfo.InvariantCulture)),
                    _ => throw new NotSupportedException($"Value of type {typeof(T).Name} is not supported."),
                };
                editor.Commit();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            lock (this)
            {
                var prefs = Prefs(sharedName);
                if (!prefs.Contains(key))
                    return defaultValue;
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                object value = type switch
                {
                    _ when type == typeof(string) => prefs.GetString(key, (string)(object)defaultValue),
                    _ when type == typeof(bool) => prefs.GetBoolean(key, false),
                    _ when type == typeof(int) => prefs.GetInt(key, 0),
                    _ when type == typeof(long) => prefs.GetLong(key, 0),
                    _ when type == typeof(float) => prefs.GetFloat(key, 0),
                    _ when type == typeof(double) => double.Parse(prefs.GetString(key, "0"), CultureInfo.InvariantCulture),
                    _ when type == typeof(DateTime) => DateTime.FromBinary(prefs.GetLong(key, 0)),
                    _ when type == typeof(DateTimeOffset) => DateTimeOffset.Parse(prefs.GetString(key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    _ => throw new NotSupportedException($"Value of type {typeof(T).Name} is not supported."),
                };
                return (T)value;
            }
        }
    }

    /// <summary>Secure storage in its own private shared-preferences file of the device.</summary>
    sealed class HostSecureStorage : ISecureStorage
    {
        readonly HostPreferences _store;

        /// <summary>
        /// Values are kept as plain strings in an ordinary private shared-preferences file, unlike
        /// MAUI's Android SecureStorage, which encrypts them with a key held in the Android
        /// keystore.
        /// </summary>
        public HostSecureStorage(string name) { _store = new HostPreferences(name); }

        public Task<string> GetAsync(string key) => Task.FromResult(_store.Get<string>(key, null));
        public Task SetAsync(string key, string value)
        {
            _store.Set(key, value ?? throw new ArgumentNullException(nameof(value)));
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var had = _store.ContainsKey(key);
            _store.Remove(key);
            return had;
        }

        public void RemoveAll() => _store.Clear();
    }

    /// <summary>The device's clipboard, as Android's clipboard manager keeps it: one text, shared by the apps.</summary>
    sealed class HostClipboard : IClipboard
    {
        /// <summary>
        /// The text lives only in this object, not in Android's ClipboardManager as MAUI's
        /// Clipboard keeps it, so other apps never see it and the change event fires only on this
        /// instance's own SetTextAsync.
        /// </summary>
        string _text;

        public bool HasText => !string.IsNullOrEmpty(_text);
        public event EventHandler<EventArgs> ClipboardContentChanged;
        public Task<string> GetTextAsync() => Task.FromResult(_text);

        public Task SetTextAsync(string text)
        {
            _text = text;
            ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }

    sealed class HostAppInfo : IAppInfo
    {
        readonly AppManifest _manifest;

        public HostAppInfo(AppManifest manifest) { _manifest = manifest; }

        public string PackageName => _manifest.Package;
        public string Name => _manifest.Label;
        public string VersionString => _manifest.VersionName;
        public Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(0, 0);
        public string BuildString => _manifest.VersionCode;
        /// <summary>
        /// These do nothing or give fixed values, unlike MAUI's Android AppInfo, which opens the
        /// app's system settings page and reads the theme and layout direction from the device
        /// configuration.
        /// </summary>
        public void ShowSettingsUI() { }
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    sealed class HostConnectivity : IConnectivity
    {
        /// <summary>
        /// These are fixed here and the event is never raised, unlike MAUI, which asks Android's
        /// ConnectivityManager and reports changes.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    sealed class HostFileSystem : IFileSystem
    {
        public string CacheDirectory => Android.App.Application.Context.CacheDir.AbsolutePath;
        public string AppDataDirectory => Android.App.Application.Context.FilesDir.AbsolutePath;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(System.AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(System.AppContext.BaseDirectory, filename)));
    }

    sealed class HostDeviceInfo : IDeviceInfo
    {
        public string Model => Build.Model;
        public string Manufacturer => Build.Manufacturer;
        public string Name => Build.Model;
        public string VersionString => Build.VERSION.Release;
        public Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        /// <summary>
        /// Idiom and DeviceType are fixed here, unlike MAUI, which works out the idiom from the
        /// screen configuration and the device type from the build properties.
        /// </summary>
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>Links and files open as on Android: a view intent, started for the app that takes it.</summary>
    sealed class HostLauncher : ILauncher, IBrowser
    {
        /// <summary>
        /// This gives true for any URI, unlike MAUI, which checks whether some activity resolves
        /// the view intent.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) => Start(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
        public Task<bool> OpenAsync(OpenFileRequest request) =>
            Start(new Intent(Intent.ActionView).SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(request.File.FullPath)), TypeOf(request.File)));
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
        /// <summary>
        /// The options are ignored, so the link always opens through a plain view intent, unlike
        /// MAUI's Browser, which can use Custom Tabs.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => OpenAsync(uri);

        /// <summary>A file's type as Android's content resolver gives it, from its extension (FileBase.ContentType has no
        /// net10.0 implementation).</summary>
        internal static string TypeOf(FileBase file) => Android.App.Application.Context.ContentResolver.GetType(Android.Net.Uri.FromFile(new Java.IO.File(file.FullPath)));

        internal static Task<bool> Start(Intent intent)
        {
            Android.App.Application.Context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
            return Task.FromResult(true);
        }
    }

    /// <summary>Sharing sends the text or files to the app the user picks: a send intent.</summary>
    sealed class HostShare : IShare
    {
        /// <summary>
        /// The intent starts directly and the request's title is unused, unlike MAUI, which wraps
        /// the intent in a chooser titled with it.
        /// </summary>
        public Task RequestAsync(ShareTextRequest request) =>
            HostLauncher.Start(new Intent(Intent.ActionSend).SetType("text/plain").PutExtra(Intent.ExtraText, request.Text ?? request.Uri));
        public Task RequestAsync(ShareFileRequest request) => RequestAsync(new ShareMultipleFilesRequest(request.Title, new[] { request.File }));
        public Task RequestAsync(ShareMultipleFilesRequest request) =>
            HostLauncher.Start(new Intent(request.Files.Count == 1 ? Intent.ActionSend : Intent.ActionSendMultiple).SetType(HostLauncher.TypeOf(request.Files[0]))
                .PutExtra(Intent.ExtraStream, request.Files.Select(f => f.FullPath).ToArray()));
    }
}
