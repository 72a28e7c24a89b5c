// Stands in for AndroidX.Core (Xamarin.AndroidX.Core): ContextCompat, ActivityCompat, FileProvider, NotificationCompat,
// NotificationManagerCompat, JobIntentService, DrawableCompat, HtmlCompat and NestedScrollView, passing through to the platform stand-in.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using View = Android.Views.View;

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public const int ReceiverExported = 2;
        public const int ReceiverNotExported = 4;

        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
        public static Android.Graphics.Color GetColor(Context context, int id) => context.GetColor(id);
        public static ColorStateList GetColorStateList(Context context, int id) => context.GetColorStateList(id);
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        /// <summary>
        /// The flags are ignored here, whereas the real helper applies the exported or not-exported
        /// flag.
        /// </summary>
        public static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter, int flags) => context.RegisterReceiver(receiver, filter);
        public static void StartForegroundService(Context context, Intent intent) => context.StartForegroundService(intent);
    }

    /// <summary>Hands out content:// uris for files under the authority the manifest's provider names.</summary>
    public class FileProvider : ContentProvider
    {
        /// <summary>A content URI for the app's file, which the app's content resolver then opens as that file.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // The real provider maps the file through its configured paths and throws for a file
            // outside them, whereas this stub only appends the absolute path with no check.
            var uri = Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
            Android.Content.ContentResolver.AddContent(uri, file.AbsolutePath, null);
            return uri;
        }
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public const int BadgeIconNone = 0;
        public const int BadgeIconSmall = 1;
        public const int BadgeIconLarge = 2;

        /// <summary>Gathers the notification's parts and builds it with the platform's Notification.Builder.</summary>
        public class Builder : Java.Lang.Object
        {
            readonly Notification.Builder _builder;

            public Builder(Context context) { _builder = new Notification.Builder(context); }
            public Builder(Context context, string channelId) { _builder = new Notification.Builder(context, channelId); }

            public int BadgeIconType { get; private set; }

            public Builder SetContentTitle(string title) { _builder.SetContentTitle(title); return this; }
            public Builder SetContentText(string text) { _builder.SetContentText(text); return this; }
            public Builder SetTicker(string text) { _builder.SetTicker(text); return this; }
            public Builder SetSmallIcon(int icon) { _builder.SetSmallIcon(icon); return this; }
            public Builder SetOngoing(bool ongoing) { _builder.SetOngoing(ongoing); return this; }
            public Builder SetAutoCancel(bool autoCancel) { _builder.SetAutoCancel(autoCancel); return this; }
            public Builder SetContentIntent(PendingIntent intent) { _builder.SetContentIntent(intent); return this; }
            public Builder SetColor(int argb) { _builder.SetColor(argb); return this; }
            public Builder SetDefaults(int defaults) { _builder.SetDefaults((NotificationDefaults)defaults); return this; }
            /// <summary>
            /// The value is only stored here and never reaches the built Notification, unlike the
            /// real builder.
            /// </summary>
            public Builder SetBadgeIconType(int type) { BadgeIconType = type; return this; }
            public Builder SetSilent(bool silent) { _silent = silent; return this; }
            bool _silent;

            public Notification Build()
            {
                var notification = _builder.Build();
                notification.Silent = _silent;
                return notification;
            }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        readonly Context _context;
        NotificationManagerCompat(Context context) { _context = context; }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);

        public bool AreNotificationsEnabled() => _context.CheckSelfPermission(Android.Manifest.Permission.PostNotifications) == Permission.Granted;
    }

    /// <summary>Runs enqueued work straight away on a worker thread, one intent at a time per service.</summary>
    public abstract class JobIntentService : Service
    {
        static readonly object Gate = new object();

        protected JobIntentService() { }
        protected JobIntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected abstract void OnHandleWork(Intent intent);

        public override IBinder OnBind(Intent intent) => null;

        public static void EnqueueWork(Context context, Java.Lang.Class cls, int jobId, Intent work)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .First(t => typeof(JobIntentService).IsAssignableFrom(t) && !t.IsAbstract
                    && (string.Equals(t.FullName, cls.Name, StringComparison.OrdinalIgnoreCase) || cls.Name.EndsWith("." + t.Name, StringComparison.OrdinalIgnoreCase)));
            // The real class schedules work through the system, but this runs it at once on a pool
            // thread with a fresh instance per call and ignores jobId, and one static lock
            // serializes work of every JobIntentService type.
            System.Threading.Tasks.Task.Run(() =>
            {
                lock (Gate)
                {
                    var service = (JobIntentService)Activator.CreateInstance(type, true);
                    service.AttachBaseContext(context.ApplicationContext ?? context);
                    service.OnCreate();
                    service.OnHandleWork(work);
                    service.OnDestroy();
                }
            });
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable?.SetTint(tint);
    }
}

namespace AndroidX.Core.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;
        public const int FromHtmlModeCompact = 63;

        public static Android.Text.ISpanned FromHtml(string source, int flags) => Android.Text.Html.FromHtml(source, (Android.Text.FromHtmlOptions)flags);
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.Core.OS
{
    public class ConfigurationCompat : Java.Lang.Object
    {
        /// <summary>
        /// The real method returns the configuration's full locale list, but this gives only
        /// Configuration.Locale, or the default locale when the configuration is null.
        /// </summary>
        public static LocaleListCompat GetLocales(Configuration configuration)
            => new LocaleListCompat(configuration?.Locale ?? Java.Util.Locale.Default);
    }

    /// <summary>The user's locales, most preferred first; the stand-in device has one.</summary>
    public class LocaleListCompat : Java.Lang.Object
    {
        readonly Java.Util.Locale[] _locales;

        internal LocaleListCompat(params Java.Util.Locale[] locales) { _locales = locales; }

        public int Size() => _locales.Length;
        public Java.Util.Locale Get(int index) => index >= 0 && index < _locales.Length ? _locales[index] : null;
    }
}

namespace AndroidX.Core.Location
{
    public class LocationManagerCompat : Java.Lang.Object
    {
        public static bool IsLocationEnabled(Android.Locations.LocationManager locationManager) => locationManager.IsLocationEnabled;
    }
}
