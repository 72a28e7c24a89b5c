// Stands in for Android.App services and notifications (Mono.Android): Service lifecycle, NotificationManager keeping posted notifications and channels, PendingIntent that really sends its intent, AlarmManager that fires through the main looper, and the manifest attributes.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// Fakes Android's services, notifications, pending intents and alarms using shared static
    /// state and direct calls. Services only record foreground and stop flags. NotificationManager
    /// keeps posted notifications and channels in static collections. PendingIntent.Send hands its
    /// intent to a context. AlarmManager queues each alarm once on the main looper, so repeating
    /// alarms fire a single time.
    /// </summary>
    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public enum StopForegroundFlags { Remove = 1, Detach = 2 }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(null) { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Application Application => Application.Instance;
        public bool IsForeground { get; private set; }
        public Notification ForegroundNotification { get; private set; }

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public virtual void OnLowMemory() { }

        /// <summary>
        /// Only sets IsForeground and ForegroundNotification in this stub; Android also posts the
        /// notification, but nothing is added to NotificationManager here.
        /// </summary>
        public void StartForeground(int id, Notification notification) { IsForeground = true; ForegroundNotification = notification; }
        public void StartForeground(int id, Notification notification, Android.Content.PM.ForegroundService foregroundServiceType) => StartForeground(id, notification);
        /// <summary>
        /// Ignores removeNotification in this stub; on Android, true also removes the foreground
        /// notification.
        /// </summary>
        public void StopForeground(bool removeNotification) => IsForeground = false;
        public void StopForeground(StopForegroundFlags flags) => IsForeground = false;
        /// <summary>
        /// Only sets Stopped in this stub; Android stops the service and calls OnDestroy, while
        /// here it stays in DeviceContext's running services.
        /// </summary>
        public void StopSelf() => Stopped = true;
        public void StopSelf(int startId) => Stopped = true;
        /// <summary>
        /// Always true here, unlike Android, which returns true only when startId is the most
        /// recent start.
        /// </summary>
        public bool StopSelfResult(int startId) { Stopped = true; return true; }
        internal bool Stopped;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Theme { get; set; }
        public int Icon { get; set; }
        public string RoundIcon { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public string TaskAffinity { get; set; }
        public bool ResizeableActivity { get; set; }
        public bool Enabled { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public bool AllowBackup { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool LargeHeap { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public string NetworkSecurityConfig { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public bool IsolatedProcess { get; set; }
        public Android.Content.PM.ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string[] DataHosts { get; set; }
        public string DataPath { get; set; }
        public string[] DataPaths { get; set; }
        public string DataPathPrefix { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public string DataPathPattern { get; set; }
        public string DataMimeType { get; set; }
        public string[] DataMimeTypes { get; set; }
        public bool AutoVerify { get; set; }
        public string Label { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute() { }
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }

    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

    [Flags]
    public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32, ForegroundService = 64 }

    public enum NotificationBadgeIconType { None = 0, Small = 1, Large = 2 }

    /// <summary>A posted notification's content, as a builder set it.</summary>
    public class Notification : Java.Lang.Object, IParcelable
    {
        public string ChannelId { get; set; }
        public string ContentTitle { get; set; }
        public string ContentText { get; set; }
        public string Ticker { get; set; }
        public string Category { get; set; }
        public string Group { get; set; }
        public int SmallIcon { get; set; }
        public int Number { get; set; }
        public int Color { get; set; }
        public long When { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public PendingIntent ContentIntent { get; set; }
        public PendingIntent DeleteIntent { get; set; }
        public NotificationFlags Flags { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public NotificationPriority Priority { get; set; }
        public NotificationVisibility Visibility { get; set; }
        public NotificationBadgeIconType BadgeIconType { get; set; }
        public Android.Net.Uri Sound { get; set; }
        /// <summary>Shown without sound or vibration (NotificationCompat's SetSilent).</summary>
        public bool Silent { get; set; }
        public Bundle Extras { get; set; } = new Bundle();

        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public const string CategoryMessage = "msg";
        public const string CategoryReminder = "reminder";
        public const string CategoryService = "service";

        public class Builder : Java.Lang.Object
        {
            readonly Notification _n;

            public Builder(Context context) { _n = new Notification(); }
            public Builder(Context context, string channelId) { _n = new Notification { ChannelId = channelId }; }

            public Builder SetContentTitle(string title) { _n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _n.ContentText = text; return this; }
            public Builder SetTicker(string text) { _n.Ticker = text; return this; }
            public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
            public Builder SetOngoing(bool ongoing) { _n.Flags = ongoing ? _n.Flags | NotificationFlags.OngoingEvent : _n.Flags & ~NotificationFlags.OngoingEvent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.Flags = autoCancel ? _n.Flags | NotificationFlags.AutoCancel : _n.Flags & ~NotificationFlags.AutoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetDeleteIntent(PendingIntent intent) { _n.DeleteIntent = intent; return this; }
            public Builder SetColor(int argb) { _n.Color = argb; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) { _n.Defaults = defaults; return this; }
            public Builder SetNumber(int number) { _n.Number = number; return this; }
            public Builder SetCategory(string category) { _n.Category = category; return this; }
            public Builder SetChannelId(string channelId) { _n.ChannelId = channelId; return this; }
            public Builder SetBadgeIconType(NotificationBadgeIconType type) { _n.BadgeIconType = type; return this; }
            public Builder SetSound(Android.Net.Uri sound) { _n.Sound = sound; return this; }
            public Notification Build()
            {
                _n.Extras.PutString(ExtraTitle, _n.ContentTitle);
                _n.Extras.PutString(ExtraText, _n.ContentText);
                return _n;
            }
        }
    }

    public class NotificationChannel : Java.Lang.Object, IParcelable
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }

        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public int LightColor { get; set; }
        public bool ShouldShowLights { get; private set; }
        public bool ShouldVibrate { get; private set; }
        public bool CanShowBadge { get; private set; } = true;
        public Android.Net.Uri Sound { get; private set; }
        public Android.Media.AudioAttributes AudioAttributes { get; private set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public long[] VibrationPattern { get; private set; }
        public void EnableLights(bool lights) => ShouldShowLights = lights;
        public void EnableVibration(bool vibration) => ShouldVibrate = vibration;
        public void SetShowBadge(bool showBadge) => CanShowBadge = showBadge;
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { Sound = sound; AudioAttributes = audioAttributes; }
        public void SetVibrationPattern(long[] vibrationPattern) => VibrationPattern = vibrationPattern;
    }

    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(string tag, int id, Notification n) { Tag = tag; Id = id; Notification = n; }
        public string Tag { get; }
        public int Id { get; }
        public Notification Notification { get; }
    }

    /// <summary>Keeps the posted notifications (ActiveNotifications) and the channels created.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        static readonly List<StatusBarNotification> Posted = new List<StatusBarNotification>();
        static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        public static bool Enabled { get; set; } = true;

        public StatusBarNotification[] GetActiveNotifications() => Posted.ToArray();
        public StatusBarNotification[] ActiveNotifications => Posted.ToArray();
        public bool AreNotificationsEnabled() => Enabled;
        /// <summary>
        /// Fixed at Default in this stub; Android reports the importance the user set for the app.
        /// </summary>
        public NotificationImportance Importance => NotificationImportance.Default;
        public void Notify(int id, Notification notification) => Notify(null, id, notification);
        /// <summary>
        /// Posts whatever the ChannelId is; from Android 8, a notification naming a channel that
        /// was never created is not shown.
        /// </summary>
        public void Notify(string tag, int id, Notification notification)
        {
            Posted.RemoveAll(p => p.Id == id && p.Tag == tag);
            Posted.Add(new StatusBarNotification(tag, id, notification));
        }
        public void Cancel(int id) => Posted.RemoveAll(p => p.Id == id && p.Tag == null);
        public void Cancel(string tag, int id) => Posted.RemoveAll(p => p.Id == id && p.Tag == tag);
        public void CancelAll() => Posted.Clear();
        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;
        public void CreateNotificationChannels(IList<NotificationChannel> channels) { foreach (var c in channels) CreateNotificationChannel(c); }
        public NotificationChannel GetNotificationChannel(string channelId) => Channels.TryGetValue(channelId, out var c) ? c : null;
        public IList<NotificationChannel> NotificationChannels => Channels.Values.ToList();
        public void DeleteNotificationChannel(string channelId) => Channels.Remove(channelId);
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    /// <summary>An intent to send later as the app: Send starts the activity or service or delivers the broadcast.</summary>
    public sealed class PendingIntent : Java.Lang.Object, IParcelable
    {
        enum Kind { Activity, Broadcast, Service }

        readonly Kind _kind;
        readonly Context _context;

        PendingIntent(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            _kind = kind; _context = context; RequestCode = requestCode; Intent = intent; Flags = flags;
        }

        public Intent Intent { get; }
        public int RequestCode { get; }
        public PendingIntentFlags Flags { get; }
        public string CreatorPackage => _context?.PackageName;
        public bool IsActivity => _kind == Kind.Activity;
        public bool IsBroadcast => _kind == Kind.Broadcast;

        /// <summary>
        /// Flags are kept but never acted on here: OneShot, NoCreate, CancelCurrent and
        /// UpdateCurrent change nothing, and each call builds a new object. On Android, NoCreate
        /// with no match gives null and OneShot allows one send.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Activity, context, requestCode, intent, flags);
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags, Bundle options) => GetActivity(context, requestCode, intent, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Broadcast, context, requestCode, intent, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Service, context, requestCode, intent, flags);
        /// <summary>
        /// Sends through StartService, unlike Android, which starts it as a foreground service.
        /// </summary>
        public static PendingIntent GetForegroundService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => GetService(context, requestCode, intent, flags);

        public void Send() => Send(Intent);

        /// <summary>Sends the intent with the fill-in intent's extras added (as the system sends a location or alarm result).</summary>
        public void Send(Context context, int code, Intent intent)
        {
            var filled = new Intent(Intent);
            if (intent?.Extras != null)
                filled.PutExtras(intent.Extras);
            Send(filled);
        }

        void Send(Intent intent)
        {
            var context = _context ?? Application.Context;
            switch (_kind)
            {
                case Kind.Activity: context.StartActivity(intent); break;
                case Kind.Broadcast: context.SendBroadcast(intent); break;
                default: context.StartService(intent); break;
            }
        }

        /// <summary>
        /// Does nothing in this stub; on Android a cancelled PendingIntent can no longer be sent.
        /// </summary>
        public void Cancel() { }
        /// <summary>
        /// Compares only kind, request code, component class and action; Android's matching also
        /// compares data, type, package and categories.
        /// </summary>
        public override bool Equals(object obj) => obj is PendingIntent p && p._kind == _kind && p.RequestCode == RequestCode && p.Intent?.Component?.ClassName == Intent?.Component?.ClassName && p.Intent?.Action == Intent?.Action;
        public override int GetHashCode() => HashCode.Combine(_kind, RequestCode, Intent?.Action);
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    /// <summary>Keeps the alarms set and sends each alarm's PendingIntent through the main looper when it is due.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalFifteenMinutes = 900000;
        public const long IntervalHalfHour = 1800000;
        public const long IntervalHour = 3600000;
        public const long IntervalDay = 86400000;

        static readonly List<(long TriggerAtMillis, PendingIntent Operation)> Set_ = new List<(long, PendingIntent)>();
        readonly Context _context;

        internal AlarmManager(Context context) { _context = context; }

        public static IReadOnlyList<(long TriggerAtMillis, PendingIntent Operation)> Alarms => Set_;
        /// <summary>
        /// Always true here; from Android 12 it depends on the exact-alarm permission.
        /// </summary>
        public bool CanScheduleExactAlarms() => true;

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            Set_.Add((triggerAtMillis, operation));
            // Fires at the due time here, whereas Android may defer plain Set alarms; wakeup types
            // behave like the others.
            var delay = type is AlarmType.Rtc or AlarmType.RtcWakeup ? triggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : triggerAtMillis - SystemClock.ElapsedRealtime();
            Looper.MainLooper.Enqueue(operation, () =>
            {
                if (Set_.RemoveAll(a => a.Operation == operation) > 0)
                    operation.Send();
            }, System.Math.Max(0, delay));
        }

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        public void SetAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        /// <summary>
        /// The interval is ignored, so both repeating setters fire once here, unlike Android, which
        /// repeats them.
        /// </summary>
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);

        public void Cancel(PendingIntent operation)
        {
            Set_.RemoveAll(a => a.Operation.Equals(operation));
            Looper.MainLooper.Remove(operation);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ForegroundService { TypeNone = 0, TypeDataSync = 1, TypeLocation = 8, TypeMediaPlayback = 2 }
}
