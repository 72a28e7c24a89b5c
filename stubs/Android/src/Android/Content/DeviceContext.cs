// Stands in for the device behind Android's base Context (ContextImpl): package name, data folders, system services, preferences, started activities/services and delivered broadcasts.
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    /// <summary>The device's own context. A host sets PackageName/DataDir before the app starts and
    /// reads StartedActivities (or handles ActivityStarting) to launch activities.</summary>
    public class DeviceContext : Context
    {
        /// <summary>
        /// A lazily created single device context that keeps services, preferences, receivers and
        /// running services in memory and under DataDir. Activity starts are only recorded and
        /// raised as events. Services and broadcasts run at once on the caller's thread, rather
        /// than later on the main thread as on Android.
        /// </summary>
        static DeviceContext _instance;
        public static DeviceContext Instance => _instance ??= new DeviceContext();

        readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
        readonly Dictionary<string, SharedPreferences> _preferences = new Dictionary<string, SharedPreferences>();
        readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();
        Resources _resources;
        Resources.Theme _theme;
        ContentResolver _contentResolver;
        PackageManager _packageManager;
        string _packageName;
        string _dataDir;

        public override string PackageName => _packageName ??= ResourceTable.ManifestPackage ?? System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name?.ToLowerInvariant() ?? "app";
        public void SetPackageName(string packageName) => _packageName = packageName;

        /// <summary>The app's private folder (files, cache, databases, shared_prefs).</summary>
        public string DataDir
        {
            get => _dataDir ??= System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data", PackageName);
            set => _dataDir = value;
        }

        /// <summary>Permissions the user has denied; all others are granted.</summary>
        public HashSet<string> DeniedPermissions { get; } = new HashSet<string>();
        public List<Intent> StartedActivities { get; } = new List<Intent>();
        public List<Intent> StartedServices { get; } = new List<Intent>();
        public List<Intent> SentBroadcasts { get; } = new List<Intent>();
        public event Action<Intent> ActivityStarting;
        public event Action<Intent> ServiceStarting;

        public override Resources Resources => _resources ??= new Resources(ResourceTable.Assets, new Android.Util.DisplayMetrics(), new Configuration());
        public override Context ApplicationContext => Android.App.Application.Context ?? this;
        public override PackageManager PackageManager => _packageManager ??= new PackageManager(this);
        public override ContentResolver ContentResolver => _contentResolver ??= new ContentResolver(this);
        public override Resources.Theme Theme => _theme ??= Resources.NewTheme();
        public override ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = PackageName, DataDir = DataDir, TargetSdkVersion = (int)Build.VERSION.SdkInt };
        public override Java.IO.File FilesDir => Dir("files");
        public override Java.IO.File CacheDir => Dir("cache");
        public override Java.IO.File ExternalCacheDir => Dir("external/cache");

        Java.IO.File Dir(string name)
        {
            var path = System.IO.Path.Combine(DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        /// <summary>Registers a system service under its Context name (e.g. a stand-in manager).</summary>
        public void AddSystemService(string name, Java.Lang.Object service) => _services[name] = service;

        public override Java.Lang.Object GetSystemService(string name)
        {
            if (_services.TryGetValue(name, out var service))
                return service;
            service = name switch
            {
                LayoutInflaterService => new Android.Views.LayoutInflater(this),
                InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                NotificationService => new Android.App.NotificationManager(),
                ClipboardService => new ClipboardManager(),
                ConnectivityService => new Android.Net.ConnectivityManager(),
                VibratorService => new Vibrator(),
                WindowService => new Android.Views.WindowManager(),
                AlarmService => new Android.App.AlarmManager(this),
                LocationService => new Android.Locations.LocationManager(),
                PowerService => new PowerManager(),
                _ => null,
            };
            if (service != null && name != LayoutInflaterService)
                _services[name] = service;
            return service;
        }

        public override void StartActivity(Intent intent) => StartActivity(intent, null);

        public override void StartActivity(Intent intent, Bundle options)
        {
            StartedActivities.Add(intent);
            ActivityStarting?.Invoke(intent);
        }

        readonly Dictionary<Type, Android.App.Service> _runningServices = new Dictionary<Type, Android.App.Service>();
        int _startId;

        /// <summary>Running services, by class.</summary>
        public IReadOnlyDictionary<Type, Android.App.Service> RunningServices => _runningServices;

        // An explicit service intent creates the service once (OnCreate) and gives it the intent (OnStartCommand).
        public override ComponentName StartService(Intent service)
        {
            StartedServices.Add(service);
            ServiceStarting?.Invoke(service);
            if (service.ComponentType is Type t && typeof(Android.App.Service).IsAssignableFrom(t) && !t.IsAbstract)
            {
                if (!_runningServices.TryGetValue(t, out var instance))
                {
                    instance = (Android.App.Service)Activator.CreateInstance(t, true);
                    _runningServices[t] = instance;
                    instance.OnCreate();
                }
                instance.OnStartCommand(service, 0, ++_startId);
            }
            // Returns the intent's component even when no service class ran; Android returns null
            // when the service is not found.
            return service.Component;
        }

        public override ComponentName StartForegroundService(Intent service) => StartService(service);
        public override bool StopService(Intent name)
        {
            if (name.ComponentType is Type t && _runningServices.Remove(t, out var instance))
                instance.OnDestroy();
            // Returns whether a recorded start matched, rather than whether a running service was
            // stopped as on Android.
            return StartedServices.RemoveAll(i => i.Component?.ClassName == name.Component?.ClassName) > 0;
        }

        public override void SendBroadcast(Intent intent)
        {
            SentBroadcasts.Add(intent);
            if (intent.ComponentType is Type t && typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract)
            {
                ((BroadcastReceiver)Activator.CreateInstance(t, true)).OnReceive(this, intent);
                return;
            }
            foreach (var (receiver, filter) in _receivers.ToList())
            {
                if (filter == null || filter.Matches(intent))
                    receiver.OnReceive(this, intent);
            }
        }

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null)
                _receivers.Add((receiver, filter));
            // Always null here; Android returns the current sticky broadcast that matches the
            // filter.
            return null;
        }

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags) => RegisterReceiver(receiver, filter);
        public override void UnregisterReceiver(BroadcastReceiver receiver) => _receivers.RemoveAll(r => r.Receiver == receiver);

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            if (!_preferences.TryGetValue(name, out var prefs))
                _preferences[name] = prefs = new SharedPreferences(System.IO.Path.Combine(DataDir, "shared_prefs", name + ".json"));
            return prefs;
        }

        public override Java.IO.File GetExternalFilesDir(string type) => Dir(type == null ? "external/files" : "external/files/" + type);
        public override Java.IO.File GetDir(string name, FileCreationMode mode) => Dir("app_" + name);
        public override Java.IO.File GetDatabasePath(string name) => new Java.IO.File(System.IO.Path.Combine(Dir("databases").AbsolutePath, name));
        /// <summary>
        /// Grants every permission not in DeniedPermissions, whether or not it is declared; Android
        /// denies permissions the manifest does not request.
        /// </summary>
        public override Permission CheckSelfPermission(string permission) => DeniedPermissions.Contains(permission) ? Permission.Denied : Permission.Granted;
        public override Permission CheckCallingOrSelfPermission(string permission) => CheckSelfPermission(permission);
    }
}
