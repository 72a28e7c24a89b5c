// Stands in for MAUI's Android layer that the net10.0 Microsoft.Maui packages leave out (Microsoft.Maui.MauiApplication,
// MauiAppCompatActivity and the Android members of Microsoft.Maui.ApplicationModel.Platform): the application builds
// the MauiApp on create and becomes IPlatformApplication.Current; activities report themselves as the current one.
// As on Android, the application and each activity's window get a handler whose MauiContext holds the app's services
// (the window's in its own scope), so MAUI finds its animation manager and dispatcher through an element's parents;
// animations tick on the main looper (LooperTicker).
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Handlers;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public static new MauiApplication Current { get; private set; }
        public IServiceProvider Services { get; protected set; }
        public IApplication Application { get; protected set; }
        internal IMauiContext ApplicationContext { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            IPlatformApplication.Current = this;
            Microsoft.Maui.Controls.DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, FontNamedSizeService>();
            var mauiApp = CreateMauiApp();
            ApplicationContext = MauiContextScopes.Make(mauiApp.Services);
            Services = ApplicationContext.Services;
            Application = Services.GetService<IApplication>();
            if (Application != null)
                MauiContextScopes.SetHandler(Application, new PlatformApplicationHandler(this), ApplicationContext);
            base.OnCreate();
        }
    }

    /// <summary>Named font sizes (FontSize="Medium" and its kin) in Android's text sizes, in scaled pixels.</summary>
    sealed class FontNamedSizeService : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            Microsoft.Maui.Controls.NamedSize.Micro => 10,
            Microsoft.Maui.Controls.NamedSize.Small => 14,
            Microsoft.Maui.Controls.NamedSize.Medium => 18,
            Microsoft.Maui.Controls.NamedSize.Large => 22,
            Microsoft.Maui.Controls.NamedSize.Body => 16,
            Microsoft.Maui.Controls.NamedSize.Caption => 12,
            Microsoft.Maui.Controls.NamedSize.Header => 96,
            Microsoft.Maui.Controls.NamedSize.Title => 24,
            Microsoft.Maui.Controls.NamedSize.Subtitle => 16,
            _ => 14,
        };
    }

    /// <summary>MAUI's application and window scopes: a MauiContext over the services, with the scoped services
    /// initialised (the dispatcher) and its animation manager ticking on the main looper.</summary>
    static class MauiContextScopes
    {
        public static IMauiContext Make(IServiceProvider services)
        {
            services = new ScopeServices(services, new AnimationManager(new LooperTicker()));
            var context = new MauiContext(services);
            foreach (var service in services.GetServices<IMauiInitializeScopedService>())
                service.Initialize(services);
            return context;
        }

        /// <summary>The scope's services, with its own animation manager (as MAUI's Android layer registers it).</summary>
        sealed class ScopeServices : IServiceProvider
        {
            readonly IServiceProvider _services;
            readonly IAnimationManager _animations;

            public ScopeServices(IServiceProvider services, IAnimationManager animations)
            {
                _services = services;
                _animations = animations;
            }

            public object GetService(Type serviceType) => serviceType == typeof(IAnimationManager) ? _animations : _services.GetService(serviceType);
        }

        public static void SetHandler(IElement element, IElementHandler handler, IMauiContext context)
        {
            handler.SetMauiContext(context);
            element.Handler = handler;
            if (handler.VirtualView != element)
                handler.SetVirtualView(element);
        }
    }

    /// <summary>The application's handler: its platform view is the Android application.</summary>
    sealed class PlatformApplicationHandler : ApplicationHandler
    {
        readonly Android.App.Application _application;
        public PlatformApplicationHandler(Android.App.Application application) { _application = application; }
        protected override object CreatePlatformElement() => _application;
    }

    /// <summary>A window's handler: its platform view is the activity.</summary>
    sealed class PlatformWindowHandler : WindowHandler
    {
        readonly Activity _activity;
        public PlatformWindowHandler(Activity activity) { _activity = activity; }
        protected override object CreatePlatformElement() => _activity;
    }

    /// <summary>MAUI's Android ticker: fires on the main looper at MaxFps while animations run (Android drives it by
    /// the display's frames).</summary>
    sealed class LooperTicker : ITicker
    {
        readonly Handler _handler = new Handler(Looper.MainLooper);
        readonly Action _frame;

        public LooperTicker() { _frame = OnFrame; }

        public int MaxFps { get; set; } = 60;
        public Action Fire { get; set; }
        public bool IsRunning { get; private set; }
        public bool SystemEnabled => true;

        public void Start()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            _handler.PostDelayed(_frame, 1000 / MaxFps);
        }

        public void Stop()
        {
            IsRunning = false;
            _handler.RemoveCallbacks(_frame);
        }

        void OnFrame()
        {
            if (!IsRunning)
                return;
            _handler.PostDelayed(_frame, 1000 / MaxFps);
            Fire?.Invoke();
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public MauiAppCompatActivity() { }
        protected MauiAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The MAUI window this activity shows (made from the application on create, as MAUI's Android layer does).</summary>
        public IWindow MauiWindow { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ApplicationModel.PlatformAndroid.Current = this;
            if (MauiWindow == null && MauiApplication.Current?.Application is IApplication application)
            {
                var context = MauiContextScopes.Make(MauiApplication.Current.ApplicationContext.Services.CreateScope().ServiceProvider);
                MauiWindow = application.CreateWindow(new ActivationState(context));
                MauiContextScopes.SetHandler(MauiWindow, new PlatformWindowHandler(this), context);
            }
            base.OnCreate(savedInstanceState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState) { base.OnPostCreate(savedInstanceState); MauiWindow?.Created(); }

        protected override void OnResume()
        {
            ApplicationModel.PlatformAndroid.Current = this;
            base.OnResume();
            MauiWindow?.Activated();
        }

        protected override void OnRestart() { base.OnRestart(); MauiWindow?.Resumed(); }
        protected override void OnPause() { MauiWindow?.Deactivated(); base.OnPause(); }
        protected override void OnStop() { MauiWindow?.Stopped(); base.OnStop(); }
        protected override void OnDestroy() { MauiWindow?.Destroying(); base.OnDestroy(); }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>The Android members of Platform, as static extension members of the net10.0 Platform class.</summary>
    public static class PlatformAndroid
    {
        internal static Activity Current { get; set; }

        extension(Platform)
        {
            public static Activity CurrentActivity => Current;
            public static Context AppContext => Android.App.Application.Context;

            public static void Init(Android.App.Application application) { }
            public static void Init(Activity activity, Bundle bundle) => Current = activity;
            public static void OnResume(Activity activity) => Current = activity;
            public static void OnNewIntent(Intent intent) { }
            public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
            public static bool OnActivityResult(Activity activity, int requestCode, Result resultCode, Intent data) => false;
        }
    }
}
