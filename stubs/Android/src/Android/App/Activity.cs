// Stands in for Android.App Activity and Application (Mono.Android): an activity owns a window whose decor view holds its content, runs its lifecycle when ActivityThread drives it, hands results back to the activity that started it, moves its task to the back (and to the front again), and answers permission requests from the device's grants.
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using View = Android.Views.View;
using Window = Android.Views.Window;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Activity : ContextThemeWrapper
    {
        Window _window;
        internal Activity ResultTo;
        internal int ResultRequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Window Window => _window ??= new Window(this);
        public Intent Intent { get; set; }
        public Application Application => Android.App.Application.Instance;
        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);
        public View CurrentFocus => Window.CurrentFocus;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; internal set; }
        /// <summary>
        /// Fixed false, as Recreate does nothing here; Android destroys and recreates an activity
        /// on Recreate or on a configuration change it does not handle.
        /// </summary>
        public bool IsChangingConfigurations => false;
        public bool IsInMultiWindowMode { get; set; }
        public bool HasWindowFocus => State == ActivityState.Resumed;
        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public ActionBar ActionBar { get; } = new ActionBar();
        public string Title { get; set; }
        public ComponentName CallingActivity => ResultTo == null ? null : new ComponentName(ResultTo, ResultTo.GetType());
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public ActivityState State { get; internal set; }

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => Window.SetContentView(view, @params);
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => Window.AddContentView(view, @params);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);
        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        public void SetTitle(int titleId) => Title = GetString(titleId);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => StartActivityForResult(intent, requestCode, null);

        public virtual void StartActivityForResult(Intent intent, int requestCode, Bundle options)
        {
            ActivityThread.PendingResults[intent] = (this, requestCode);
            StartActivity(intent, options);
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            ActivityThread.Finish(this);
        }

        /// <summary>
        /// Both finish only this activity; Android also finishes the activities below it with the
        /// same affinity, or the whole task.
        /// </summary>
        public void FinishAffinity() => Finish();
        public void FinishAndRemoveTask() => Finish();
        /// <summary>
        /// nonRoot is ignored and true is always returned; Android moves the task only when nonRoot
        /// is true or the activity is the task's root, and otherwise returns false.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { ActivityThread.MoveTaskToBack(); return true; }
        public void Recreate() { }
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void InvalidateOptionsMenu() { }

        // Permissions: the device grants all but those a host denies.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var grants = permissions.Select(p => CheckSelfPermission(p)).ToArray();
            Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, grants));
        }

        /// <summary>
        /// Always false; Android returns true after the user has denied the permission, unless the
        /// user chose not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
        public virtual void OnContentChanged() { }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back)
                return false;
            OnBackPressed();
            return true;
        }
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev) || OnTouchEvent(ev);
        public virtual bool DispatchKeyEvent(KeyEvent e) => Window.DecorView.DispatchKeyEvent(e) || (e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e));
        public virtual ActionMode OnWindowStartingActionMode(ActionMode.ICallback callback) => null;
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void PerformCreate(Bundle state) { State = ActivityState.Created; OnCreate(state); Window.Attach(); OnPostCreate(state); }
        internal void PerformStart() { State = ActivityState.Started; OnStart(); }
        internal void PerformRestart() { OnRestart(); PerformStart(); }
        /// <summary>
        /// Focus is reported gained on each resume, but PerformPause never reports it lost, unlike
        /// Android.
        /// </summary>
        internal void PerformResume() { State = ActivityState.Resumed; OnResume(); OnPostResume(); OnWindowFocusChanged(true); }
        internal void PerformPause() { State = ActivityState.Paused; OnPause(); }
        internal void PerformStop() { State = ActivityState.Stopped; OnStop(); }
        internal void PerformDestroy() { State = ActivityState.Destroyed; OnDestroy(); Window.Detach(); IsDestroyed = true; }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void PerformBackPressed() => OnBackPressed();
        internal void PerformAttachBaseContext(Context @base) => AttachBaseContext(@base);
    }

    public enum ActivityState { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

    /// <summary>The device's part in running activities: creates them, drives their lifecycle, keeps the back stack
    /// and hands results back. A host calls Launch for the launcher activity and for each started intent.</summary>
    public static class ActivityThread
    {
        internal static readonly Dictionary<Intent, (Activity Caller, int RequestCode)> PendingResults = new Dictionary<Intent, (Activity, int)>();
        static readonly List<Activity> Stack = new List<Activity>();

        public static IReadOnlyList<Activity> Activities => Stack;
        public static Activity Top => Stack.LastOrDefault();
        public static event Action<Activity> Resumed;

        /// <summary>Creates the Application subclass (if not yet) and calls its OnCreate.</summary>
        public static Application StartApplication(Type applicationType)
        {
            if (Application.Instance != null)
                return Application.Instance;
            var app = (Application)CreateInstance(applicationType);
            app.OnCreate();
            return app;
        }

        /// <summary>Starts the activity the intent names (ComponentType) or the given type, as the device would.</summary>
        public static Activity Launch(Intent intent, Type activityType = null)
        {
            activityType ??= intent?.ComponentType ?? throw new ArgumentException("The intent names no activity class");
            var singleTop = intent != null && (intent.Flags.HasFlag(ActivityFlags.SingleTop) || intent.Flags.HasFlag(ActivityFlags.ClearTop) || LaunchModeOf(activityType) != LaunchMode.Multiple);
            var existing = Stack.LastOrDefault(a => a.GetType() == activityType);
            if (singleTop && existing != null)
            {
                // Android's SingleTop flag or launch mode reuses an activity only when it is
                // already on top, and ClearTop with the standard launch mode and no SingleTop
                // destroys and recreates it; here any earlier instance of the type is reused
                // through OnNewIntent after every activity above it is destroyed.
                while (Top != existing)
                    Remove(Top);
                // A resumed activity pauses for the new intent; one already in the background restarts.
                if (existing.State == ActivityState.Resumed)
                    existing.PerformPause();
                else if (existing.State == ActivityState.Stopped)
                    existing.PerformRestart();
                existing.PerformNewIntent(intent);
                existing.PerformResume();
                Resumed?.Invoke(existing);
                return existing;
            }
            var previous = Top;
            if (previous?.State == ActivityState.Resumed)
                previous.PerformPause();
            var activity = (Activity)CreateInstance(activityType);
            activity.PerformAttachBaseContext(Application.Context);
            activity.Intent = intent ?? new Intent(Application.Context, activityType);
            if (intent != null && PendingResults.Remove(intent, out var caller))
            {
                activity.ResultTo = caller.Caller;
                activity.ResultRequestCode = caller.RequestCode;
            }
            Stack.Add(activity);
            // Saved state is never passed: OnSaveInstanceState is not called, and every activity
            // is created with a null bundle.
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            if (previous != null && previous.State != ActivityState.Stopped)
                previous.PerformStop();
            if (previous != null && NoHistory(previous.GetType()))
                Remove(previous);
            Resumed?.Invoke(activity);
            return activity;
        }

        public static T Launch<T>(Intent intent = null) where T : Activity => (T)Launch(intent, typeof(T));

        /// <summary>The user pressed Back on the top activity.</summary>
        public static void Back() => Top?.PerformBackPressed();

        /// <summary>The user pressed Home: the task goes to the background, its top activity paused and stopped.</summary>
        public static void MoveTaskToBack()
        {
            if (Top is not Activity top || top.State != ActivityState.Resumed)
                return;
            top.PerformPause();
            top.PerformStop();
        }

        /// <summary>The app is opened again from the launcher: its task comes to the front, its top activity restarted and resumed.</summary>
        public static void MoveTaskToFront()
        {
            if (Top is not Activity top || top.State != ActivityState.Stopped)
                return;
            top.PerformRestart();
            top.PerformResume();
            Resumed?.Invoke(top);
        }

        internal static void Finish(Activity activity)
        {
            var wasTop = Top == activity;
            // The finishing activity is stopped and destroyed before its caller gets the result
            // and resumes; in Android the caller gets OnActivityResult and resumes before the
            // finishing activity stops.
            Remove(activity);
            if (activity.ResultTo != null && activity.ResultRequestCode >= 0)
                activity.ResultTo.PerformActivityResult(activity.ResultRequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop && Top is Activity next)
            {
                next.PerformRestart();
                next.PerformResume();
                Resumed?.Invoke(next);
            }
        }

        static void Remove(Activity activity)
        {
            if (!Stack.Remove(activity))
                return;
            if (activity.State == ActivityState.Resumed)
                activity.PerformPause();
            if (activity.State != ActivityState.Stopped)
                activity.PerformStop();
            activity.PerformDestroy();
        }

        /// <summary>Who waits for the result of an intent started for a result (another app's, which a host plays); the
        /// wait ends here.</summary>
        public static bool TakeResultRequest(Intent intent, out Activity caller, out int requestCode)
        {
            var waiting = PendingResults.Remove(intent, out var c);
            (caller, requestCode) = c;
            return waiting;
        }

        /// <summary>Delivers a result to an activity that started another for a result (e.g. a camera or picker a host plays).</summary>
        public static void DeliverResult(Activity activity, int requestCode, Result resultCode, Intent data) => activity.PerformActivityResult(requestCode, resultCode, data);

        static object CreateInstance(Type type)
        {
            var ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
                return ctor.Invoke(null);
            ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            return ctor?.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) ?? throw new MissingMethodException(type.FullName, ".ctor");
        }

        static LaunchMode LaunchModeOf(Type t) => (t.GetCustomAttributes(typeof(ActivityAttribute), true).FirstOrDefault() as ActivityAttribute)?.LaunchMode ?? LaunchMode.Multiple;
        static bool NoHistory(Type t) => (t.GetCustomAttributes(typeof(ActivityAttribute), true).FirstOrDefault() as ActivityAttribute)?.NoHistory ?? false;
    }

    public class Application : ContextWrapper
    {
        internal static Application Instance;

        public Application() : base(DeviceContext.Instance) { Instance = this; }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            AttachBaseContext(DeviceContext.Instance);
            Instance = this;
        }

        /// <summary>The application's context (the Application once created, else the device's).</summary>
        public static Context Context => (Context)Instance ?? DeviceContext.Instance;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();
        /// <summary>
        /// Registered callbacks are never called here, while Android calls them at each activity
        /// lifecycle step.
        /// </summary>
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Remove(callback);

        public interface IActivityLifecycleCallbacks : IJavaObject, IDisposable
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public bool IsShowing { get; private set; } = true;
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        /// <summary>
        /// Ignored; Android shows the up arrow in the action bar.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
    }
}
