// Stands in for the Play Install Referrer library (Com.Android.Installreferrer.Api) and ShortcutBadger
// (ME.Leolin.Shortcutbadger). The referrer service answers "not supported" here, as on a device without the Play
// Store; the badger keeps the count per context.
using Android.Content;

namespace Com.Android.Installreferrer.Api
{
    public interface IInstallReferrerStateListener : global::Android.Runtime.IJavaObject
    {
        void OnInstallReferrerSetupFinished(int responseCode);
        void OnInstallReferrerServiceDisconnected();
    }

    public static class InstallReferrerResponse
    {
        public const int Ok = 0;
        public const int ServiceUnavailable = 1;
        public const int FeatureNotSupported = 2;
        public const int DeveloperError = 3;
        public const int ServiceDisconnected = -1;
    }

    public class ReferrerDetails : Java.Lang.Object
    {
        public string InstallReferrer { get; internal set; } = string.Empty;
        public long ReferrerClickTimestampSeconds { get; internal set; }
        public long InstallBeginTimestampSeconds { get; internal set; }
    }

    public abstract class InstallReferrerClient : Java.Lang.Object
    {
        public static Builder NewBuilder(Context context) => new Builder(context);

        public abstract bool IsReady { get; }
        public abstract ReferrerDetails InstallReferrer { get; }
        public abstract void StartConnection(IInstallReferrerStateListener listener);
        public abstract void EndConnection();

        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The context is dropped here, whereas the library's builder keeps it to reach the
            /// Play Store service.
            /// </summary>
            internal Builder(Context context) { }
            public InstallReferrerClient Build() => new DeviceClient();
        }

        class DeviceClient : InstallReferrerClient
        {
            public override bool IsReady => false;
            public override ReferrerDetails InstallReferrer => throw new Java.Lang.IllegalStateException("Service not connected. Please start a connection before using the service.");
            public override void StartConnection(IInstallReferrerStateListener listener) => listener.OnInstallReferrerSetupFinished(InstallReferrerResponse.FeatureNotSupported);
            public override void EndConnection() { }
        }
    }
}

namespace ME.Leolin.Shortcutbadger
{
    public static class ShortcutBadger
    {
        static readonly Dictionary<string, int> Counts = new Dictionary<string, int>();

        public static int GetCount(Context context) => Counts.TryGetValue(context.PackageName, out var n) ? n : 0;
        /// <summary>
        /// The count only goes into this dictionary, so no launcher badge appears, and true comes
        /// back every time.
        /// </summary>
        public static bool ApplyCount(Context context, int badgeCount) { Counts[context.PackageName] = badgeCount; return true; }
        public static bool RemoveCount(Context context) => ApplyCount(context, 0);
        /// <summary>
        /// Fixed to true, whereas ShortcutBadger checks the device's launcher.
        /// </summary>
        public static bool IsBadgeCounterSupported(Context context) => true;
    }
}
