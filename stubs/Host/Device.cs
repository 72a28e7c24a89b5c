// The host's device: does what Android does to start the app and no more. It reads the manifest, creates the
// Application class it names and calls OnCreate, starts the launcher activity through its lifecycle (OnCreate, OnStart,
// OnResume) and the activities the app starts, runs the main looper on its own UI thread, and plays the user's taps,
// typing, Back and Home, a GPS fix, and other apps' links and shared files. Everything a caller does runs on that UI
// thread; each command waits until the app is idle again.
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Dispatching;
using Activity = Android.App.Activity;
using Environment = System.Environment;

namespace Host
{
    public sealed class DeviceOptions
    {
        /// <summary>The app's API server (ConfigurationHelper.ApiUrl).</summary>
        public string ApiUrl { get; set; } = Environment.GetEnvironmentVariable("JALNETIA_API_URL") ?? "http://127.0.0.1:5077";
        /// <summary>The device's storage for the app (preferences, secure storage, files, cache).</summary>
        public string DataDir { get; set; } = Environment.GetEnvironmentVariable("JALNETIA_HOST_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalneTia.Host");
        /// <summary>The manifest; by default the one shipped beside the app.</summary>
        public string ManifestPath { get; set; } = Path.Combine(System.AppContext.BaseDirectory, "AndroidManifest.xml");
        /// <summary>The assembly holding the app's Application and activity classes.</summary>
        public string AppAssembly { get; set; } = "JalneTia.Android";
        /// <summary>How long the app must do nothing to count as idle, and the longest wait for it.</summary>
        public int QuietMillis { get; set; } = 400;
        public int MaxWaitMillis { get; set; } = 30000;
    }

    /// <summary>What the manifest says: package, version, label, the Application class and the launcher activity; its
    /// activities' intent filters resolve an intent from another app.</summary>
    public sealed record AppManifest(string Package, string VersionName, string VersionCode, string Label, string ApplicationClass, string LauncherActivity)
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        XElement _application;

        public static AppManifest Load(string path)
        {
            var root = XDocument.Load(path).Root;
            var package = (string)root.Attribute("package");
            var app = root.Element("application");
            string Name(XElement e) => (string)e?.Attribute(A + "name") is string n && n.StartsWith('.') ? package + n : (string)e?.Attribute(A + "name");
            var launcher = app?.Elements("activity").FirstOrDefault(a => a.Elements("intent-filter").Any(f =>
                f.Elements("action").Any(x => (string)x.Attribute(A + "name") == Intent.ActionMain) && f.Elements("category").Any(x => (string)x.Attribute(A + "name") == Intent.CategoryLauncher)));
            var label = (string)app?.Attribute(A + "label");
            if (label?.StartsWith("@string/") == true)
                label = ResourceTable.Value("string", label.Substring(8)) ?? label;
            return new AppManifest(package, (string)root.Attribute(A + "versionName"), (string)root.Attribute(A + "versionCode"), label, Name(app), Name(launcher)) { _application = app };
        }

        /// <summary>The exported activity an implicit intent resolves to, as Android matches it against intent filters:
        /// the action, every category (startActivity adds DEFAULT), the data's scheme, host and path, and the MIME type.</summary>
        public string ResolveActivity(Intent intent)
        {
            foreach (var activity in _application?.Elements("activity") ?? [])
            {
                if ((string)activity.Attribute(A + "exported") != "true")
                    continue;
                foreach (var filter in activity.Elements("intent-filter"))
                {
                    string[] Values(string element, string attribute) => filter.Elements(element).Select(e => (string)e.Attribute(A + attribute)).Where(v => v != null).ToArray();
                    var (schemes, hosts, paths, types) = (Values("data", "scheme"), Values("data", "host"), Values("data", "path"), Values("data", "mimeType"));
                    var data = intent.Data;
                    var dataMatches = schemes.Length > 0
                        ? schemes.Contains(data?.Scheme) && (hosts.Length == 0 || hosts.Contains(data.Host)) && (paths.Length == 0 || paths.Contains(data.Path))
                        : data == null || (types.Length > 0 && data.Scheme is "content" or "file");
                    var typeMatches = types.Length == 0 ? intent.Type == null
                        : intent.Type != null && types.Any(t => t == "*/*" || t == intent.Type || (t.EndsWith("/*") && intent.Type.StartsWith(t[..^1])));
                    if (Values("action", "name").Contains(intent.Action) && intent.Categories.Append(Intent.CategoryDefault).All(Values("category", "name").Contains) && dataMatches && typeMatches)
                        return (string)activity.Attribute(A + "name");
                }
            }
            return null;
        }
    }

    public sealed class Device
    {
        readonly DeviceOptions _options;
        readonly ScreenReader _reader = new ScreenReader();
        readonly List<string> _messages = new List<string>();
        Thread _ui;
        Looper _looper;
        Handler _handler;
        int _toastsShown;
        static int _httpInFlight;

        Device(DeviceOptions options) { _options = options; }

        public AppManifest Manifest { get; private set; }
        public Android.App.Application Application { get; private set; }
        public Activity CurrentActivity => ActivityThread.Top;
        /// <summary>The MAUI page the current activity shows (the top modal, else down through its navigation).</summary>
        public Microsoft.Maui.Controls.Page CurrentPage => ScreenReader.CurrentPage(CurrentActivity, out _);
        /// <summary>The lines of the screen as last read (what Screen printed).</summary>
        public IReadOnlyList<ScreenItem> Items => _reader.Items;
        /// <summary>Errors the app threw on the UI thread and what the device did outside the app (toasts, other apps).</summary>
        public IReadOnlyList<string> Messages { get { lock (_messages) return _messages.ToList(); } }

        /// <summary>Starts the app as a device would, waits until it is idle and returns the device. One per process.</summary>
        public static Device Start(DeviceOptions options = null)
        {
            var device = new Device(options ?? new DeviceOptions());
            using var ready = new ManualResetEventSlim();
            device._ui = new Thread(() => device.UiLoop(ready)) { Name = "main", IsBackground = true };
            device._ui.Start();
            ready.Wait();
            device.Run(device.Boot);
            device.WaitForIdle();
            return device;
        }

        void UiLoop(ManualResetEventSlim ready)
        {
            Looper.PrepareMainLooper();
            _looper = Looper.MainLooper;
            _handler = new Handler(_looper);
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(_looper));
            ready.Set();
            while (true)
            {
                long wait;
                try
                {
                    wait = _looper.RunPending();
                }
                catch (Exception e)
                {
                    // As on a phone before the app closes, the escaping exception is raised to the app's crash reporter;
                    // the host prints it and goes on.
                    AndroidEnvironment.UnhandledException(e);
                    Note("app error: " + e);
                    continue;
                }
                Thread.Sleep(wait < 0 ? 5 : (int)Math.Min(wait, 5));
            }
        }

        void Boot()
        {
            DispatcherProvider.SetCurrent(new LooperDispatcherProvider());
            TrackHttp();
            Manifest = AppManifest.Load(_options.ManifestPath);
            DeviceContext.Instance.SetPackageName(Manifest.Package);
            DeviceContext.Instance.DataDir = Path.Combine(_options.DataDir, Manifest.Package);
            // As on Android, the personal (documents) folder is the app's files directory.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DeviceContext.Instance.FilesDir.AbsolutePath);
            // and the temporary folder is its cache directory.
            Environment.SetEnvironmentVariable("TMPDIR", DeviceContext.Instance.CacheDir.AbsolutePath);
            DeviceContext.Instance.ActivityStarting += OnActivityStarting;
            Essentials.Install(Manifest);
            JavaLibraries.Libraries.Install();

            var assembly = Assembly.Load(new AssemblyName(_options.AppAssembly));
            // The app's assemblies and what they reference are loaded at start, as the app's package loads them (the
            // XAML loader finds its xmlns definitions among the loaded assemblies).
            var pending = new Queue<Assembly>(new[] { assembly });
            var loaded = new HashSet<string>();
            while (pending.Count > 0)
                foreach (var reference in pending.Dequeue().GetReferencedAssemblies())
                    if (loaded.Add(reference.Name))
                        try { pending.Enqueue(Assembly.Load(reference)); } catch (IOException) { }
            // As in the app's debug build (where the runtime takes metadata updates), the XAML runtime lets code load a
            // ResourceDictionary by its Source.
            var setAndLoadSource = typeof(Microsoft.Maui.Controls.ResourceDictionary).GetField("s_setAndLoadSource", BindingFlags.NonPublic | BindingFlags.Static);
            setAndLoadSource.SetValue(null, typeof(Microsoft.Maui.Controls.Xaml.ResourceDictionaryHelpers)
                .GetMethod("SetAndLoadSource", BindingFlags.NonPublic | BindingFlags.Static).CreateDelegate(setAndLoadSource.FieldType));
            ResourceTable.Assemblies.Add(assembly);
            ResourceTable.Reset();

            var settings = FindType("JalneTia.ConfigurationHelper") ?? throw new InvalidOperationException("ConfigurationHelper not found");
            settings.GetProperty("ApiUrl").SetValue(null, _options.ApiUrl);

            var applicationType = FindType(Manifest.ApplicationClass) ?? assembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(Android.App.Application)) && t.GetCustomAttribute<ApplicationAttribute>() != null)
                ?? throw new InvalidOperationException($"The application class {Manifest.ApplicationClass} is not in {_options.AppAssembly}");
            Application = ActivityThread.StartApplication(applicationType);

            var launcherType = FindType(Manifest.LauncherActivity) ?? assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException($"The launcher activity {Manifest.LauncherActivity} is not in {_options.AppAssembly}");
            var intent = new Intent(Application, launcherType);
            intent.SetAction(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            ActivityThread.Launch(intent);
        }

        static Type FindType(string name) => name == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        /// <summary>An activity the app starts: its own activities are launched; another app's intent is noted, and one
        /// started for a result (a gallery, file chooser or camera) waits for the user's answer there (Pick, Back).</summary>
        void OnActivityStarting(Intent intent)
        {
            if (intent.ComponentType is Type type && typeof(Activity).IsAssignableFrom(type))
            {
                _handler.Post(() => ActivityThread.Launch(intent));
                return;
            }
            Note($"device: intent for another app ({intent.Action} {intent.Data} {intent.Type})");
            if (ActivityThread.TakeResultRequest(intent, out var caller, out var requestCode))
            {
                _answerTo = (caller, requestCode, intent.Action == Intent.ActionChooser ? intent.GetParcelableExtra(Intent.ExtraIntent) as Intent ?? intent : intent);
                Note("device: the other app waits for a file (pick <file>) or Back");
            }
        }

        (Activity Caller, int RequestCode, Intent Asked)? _answerTo;

        /// <summary>The other app that the app started for a result answers with this machine's file, as the chosen app
        /// would: a camera writes it where it was asked to, a gallery or file chooser hands its URI.</summary>
        public string Pick(string path)
        {
            var file = Path.GetFullPath(path);
            if (!File.Exists(file))
                return $"no file {file}\n";
            var problem = Run(() =>
            {
                if (_answerTo is not { } waiting)
                    return "no app waits for a file";
                _answerTo = null;
                var (caller, requestCode, asked) = waiting;
                var answer = new Intent();
                if (asked.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output)
                {
                    using (var to = Application.ContentResolver.OpenOutputStream(output))
                    using (var from = File.OpenRead(file))
                        from.CopyTo(to);
                    answer.SetData(output);
                }
                else
                {
                    answer.SetData(Android.Net.Uri.FromFile(new Java.IO.File(file)));
                }
                ActivityThread.DeliverResult(caller, requestCode, Result.Ok, answer);
                return null;
            });
            return (problem == null ? "" : problem + "\n") + Screen();
        }

        /// <summary>A link tapped in another app (a browser, a message): a view intent for it.</summary>
        public string Link(string url)
        {
            Open(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddCategory(Intent.CategoryBrowsable));
            return Screen();
        }

        /// <summary>Another app (a file manager) shares this machine's file: a send intent with the file's content URI, of the
        /// type its extension gives.</summary>
        public string Share(string path)
        {
            var file = Path.GetFullPath(path);
            if (!File.Exists(file))
                return $"no file {file}\n";
            var uri = Android.Net.Uri.Parse("content://host.files/" + Android.Net.Uri.Encode(file));
            ContentResolver.AddContent(uri, file, null);
            Open(new Intent(Intent.ActionSend).SetType(Application.ContentResolver.GetType(uri)).PutExtra(Intent.ExtraStream, uri));
            return Screen();
        }

        /// <summary>A position fix from the device's GPS, given to the location providers the app listens to.</summary>
        public string Fix(double latitude, double longitude)
        {
            Run(() => Android.Locations.LocationManager.SetLocation(new Android.Locations.Location(Android.Locations.LocationManager.GpsProvider) { Latitude = latitude, Longitude = longitude }));
            return Screen();
        }

        /// <summary>Another app starts an intent (the launcher, a tapped link, a shared file): an implicit one is resolved
        /// against the manifest, and the activity launched; one that matches no filter is noted as for another app.
        /// Returns the activity started.</summary>
        public Activity Open(Intent intent)
        {
            var activity = Run(() =>
            {
                if ((intent.ComponentType ?? FindType(Manifest.ResolveActivity(intent))) is not Type type)
                {
                    Note($"device: intent for another app ({intent.Action} {intent.Data})");
                    return null;
                }
                intent.SetClass(Application, type);
                return ActivityThread.Launch(intent);
            });
            WaitForIdle();
            return activity;
        }

        void Note(string message)
        {
            lock (_messages)
                _messages.Add(message);
            Console.Error.WriteLine(message);
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception is thrown here.</summary>
        public T Run<T>(Func<T> action)
        {
            if (_looper.IsCurrentThread)
                return action();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            _handler.Post(() =>
            {
                try { done.SetResult(action()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action) => Run(() => { action(); return true; });

        /// <summary>Waits until the app has been idle for QuietMillis: no UI-thread work, no HTTP request, no queued pool work.</summary>
        public void WaitForIdle()
        {
            var clock = Stopwatch.StartNew();
            var quietSince = 0L;
            var last = _looper.RunCount;
            while (clock.ElapsedMilliseconds < _options.MaxWaitMillis)
            {
                Thread.Sleep(10);
                var count = _looper.RunCount;
                if (count != last || _looper.IsWorking || Volatile.Read(ref _httpInFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    last = count;
                    quietSince = clock.ElapsedMilliseconds;
                }
                else if (clock.ElapsedMilliseconds - quietSince >= _options.QuietMillis)
                {
                    // The page on screen shows its native view in the activity, as MAUI's handler does on a device.
                    if (!Run(Present))
                        return;
                    quietSince = clock.ElapsedMilliseconds;
                }
            }
        }

        bool Present()
        {
            var activity = ActivityThread.Top;
            var page = ScreenReader.CurrentPage(activity, out _, out var tabs);
            // A tabbed page shows MAUI's tab bar, whose pager is laid out the next time the app is idle.
            if (tabs != null && TabbedPageManager.Show(tabs, tabs.Window.Handler.MauiContext))
                return true;
            var native = ScreenReader.NativeViewOf(page);
            if (native == null || native.IsAttachedToWindow || activity == null)
                return false;
            (native.Parent as ViewGroup)?.RemoveView(native);
            activity.SetContentView(native);
            return true;
        }

        /// <summary>Reads the screen (after the app is idle) and returns it as text, one numbered line per view.</summary>
        public string Screen()
        {
            WaitForIdle();
            return Run(() =>
            {
                _reader.Read(ActivityThread.Top);
                var text = _reader.Format();
                lock (Toast.ShownToasts)
                {
                    foreach (var toast in Toast.ShownToasts.Skip(_toastsShown))
                        text += $"toast \"{toast.Text}\"\n";
                    _toastsShown = Toast.ShownToasts.Count;
                }
                return text;
            });
        }

        /// <summary>Finds a line of the last screen by index, id, text or a field's hint (exact first, then contained).</summary>
        public ScreenItem Find(string target, bool editable = false)
        {
            var items = Items.Where(i => !editable || i.Editable).ToList();
            if (int.TryParse(target, out var index))
                return Items.FirstOrDefault(i => i.Index == index);
            return items.FirstOrDefault(i => string.Equals(i.Id, target, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => string.Equals(i.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => i.Text?.Contains(target, StringComparison.OrdinalIgnoreCase) == true)
                ?? items.FirstOrDefault(i => string.Equals(i.Hint, target, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => i.Id?.Contains(target, StringComparison.OrdinalIgnoreCase) == true);
        }

        public string Tap(string target) => Act(target, false, item => ScreenReader.Tap(item));
        public string Type(string target, string text) => Act(target, true, item => ScreenReader.Type(item, text));

        /// <summary>The Home key: the app goes to the background (Open brings it back).</summary>
        public void Home()
        {
            Run(ActivityThread.MoveTaskToBack);
            WaitForIdle();
        }

        /// <summary>The Back key: another app waiting for an answer is left without one, else a showing dialog is cancelled, else the
        /// top activity gets OnBackPressed.</summary>
        public string Back()
        {
            Run(() =>
            {
                if (_answerTo is { } waiting)
                {
                    // The other app is left without an answer.
                    _answerTo = null;
                    ActivityThread.DeliverResult(waiting.Caller, waiting.RequestCode, Result.Canceled, null);
                }
                else if (Dialog.Showing.LastOrDefault() is Dialog dialog)
                {
                    if (dialog.Cancelable)
                        dialog.Cancel();
                }
                else
                {
                    ActivityThread.Back();
                }
            });
            return Screen();
        }

        string Act(string target, bool editable, Func<ScreenItem, string> action)
        {
            if (Items.Count == 0)
                Screen();
            var item = Find(target, editable);
            if (item == null)
                return $"no \"{target}\" on the screen\n";
            var problem = Run(() => action(item));
            return (problem == null ? "" : problem + "\n") + Screen();
        }

        /// <summary>Runs one typed command: tap &lt;text|id|index&gt;, type &lt;id|index&gt; &lt;text&gt;, pick &lt;file&gt;, back, home,
        /// fix &lt;latitude&gt; &lt;longitude&gt;, link &lt;url&gt;, share &lt;file&gt;, show.</summary>
        public string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts.FirstOrDefault()?.ToLowerInvariant())
            {
                case "tap" when arg.Length > 0:
                    return Tap(Unquote(arg));
                case "type" when arg.Length > 0:
                    // The field is one word or "quoted words"; the rest of the line is the text.
                    var end = arg[0] == '"' ? arg.IndexOf('"', 1) + 1 : arg.IndexOf(' ');
                    end = end <= 0 ? arg.Length : end;
                    return Type(Unquote(arg[..end]), Unquote(arg[end..].Trim()));
                case "back":
                    return Back();
                case "show":
                    return Screen();
                case "pick" when arg.Length > 0:
                    return Pick(Unquote(arg));
                case "home":
                    Home();
                    return Screen();
                case "fix" when arg.Split(' ', StringSplitOptions.RemoveEmptyEntries) is [var lat, var lon]
                        && double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude) && double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude):
                    return Fix(latitude, longitude);
                case "link" when arg.Length > 0:
                    return Link(arg);
                case "share" when arg.Length > 0:
                    return Share(Unquote(arg));
                case null:
                    return "";
                default:
                    return "commands: tap <text|id|index>, type <id|index> <text>, pick <file>, back, home, fix <latitude> <longitude>, link <url>, share <file>, show, quit\n";
            }
        }

        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;

        /// <summary>Counts HTTP requests in flight (through the HTTP handler's diagnostics), so idle waits for replies.</summary>
        static void TrackHttp() => DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        Interlocked.Increment(ref _httpInFlight);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        Interlocked.Decrement(ref _httpInFlight);
                }), _ => true);
        }));

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;
            public Observer(Action<T> next) { _next = next; }
            public void OnNext(T value) => _next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
