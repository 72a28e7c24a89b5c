// Stands in for MAUI's Android layer that the net10.0 Microsoft.Maui packages leave out (Microsoft.Maui.MauiApplication,
// MauiAppCompatActivity and the Android members of Microsoft.Maui.ApplicationModel.Platform): the application builds
// the MauiApp on create and becomes IPlatformApplication.Current; activities report themselves as the current one.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public static new MauiApplication Current { get; private set; }
        public IServiceProvider Services { get; protected set; }
        public IApplication Application { get; protected set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            IPlatformApplication.Current = this;
            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            Application = Services.GetService<IApplication>();
            base.OnCreate();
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
            MauiWindow ??= MauiApplication.Current?.Application?.CreateWindow(null);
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
