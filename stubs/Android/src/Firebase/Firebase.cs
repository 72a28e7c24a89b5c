// Stands in for Firebase (Xamarin.Firebase.Common, .Iid, .AppCheck, .AppCheck.PlayIntegrity, .AppCheck.Debug): the app is
// initialised and a provider factory installed; the installed provider (Play Integrity or debug) hands out a token made on
// this device, and a token request fails while none is installed.
using Android.Content;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp Instance { get; private set; }
        public Context ApplicationContext { get; private set; }

        public static FirebaseApp InitializeApp(Context context) => Instance ??= new FirebaseApp { ApplicationContext = context };
    }
}

namespace Firebase.Iid
{
    /// <summary>Instance ids are made on this device; with no messaging server a token request gives none.</summary>
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Id { get; } = Guid.NewGuid().ToString("N");
        public string GetToken(string authorizedEntity, string scope) => null;
        public void DeleteInstanceId() { }
    }
}

namespace Firebase.AppCheck
{
    public interface IAppCheckProviderFactory : Android.Runtime.IJavaObject { }

    public class FirebaseAppCheck : Java.Lang.Object
    {
        public static FirebaseAppCheck Instance { get; } = new FirebaseAppCheck();
        public IAppCheckProviderFactory ProviderFactory { get; private set; }
        public void InstallAppCheckProviderFactory(IAppCheckProviderFactory factory) => ProviderFactory = factory;

        /// <summary>The installed provider hands out a token; without one the request fails.</summary>
        public Android.Gms.Tasks.Task GetAppCheckToken(bool forceRefresh) => ProviderFactory != null
            ? new Android.Gms.Tasks.Task(new AppCheckTokenResult { Token = Guid.NewGuid().ToString("N"), ExpireTimeMillis = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds() })
            : new Android.Gms.Tasks.Task(null, new Java.Lang.Exception("No App Check provider installed"));
    }

    public class AppCheckTokenResult : Java.Lang.Object
    {
        public string Token { get; set; }
        public long ExpireTimeMillis { get; set; }
    }
}

namespace Firebase.AppCheck.Debug
{
    public class DebugAppCheckProviderFactory : Java.Lang.Object, Firebase.AppCheck.IAppCheckProviderFactory
    {
        public static DebugAppCheckProviderFactory Instance { get; } = new DebugAppCheckProviderFactory();
    }
}

namespace Firebase.AppCheck.PlayIntegrity
{
    public class PlayIntegrityAppCheckProviderFactory : Java.Lang.Object, Firebase.AppCheck.IAppCheckProviderFactory
    {
        public static PlayIntegrityAppCheckProviderFactory Instance { get; } = new PlayIntegrityAppCheckProviderFactory();
    }
}
