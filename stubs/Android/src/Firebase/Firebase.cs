// Stands in for Firebase (Xamarin.Firebase.Common, .Iid, .AppCheck, .AppCheck.PlayIntegrity, .AppCheck.Debug): the app is
// initialised and a provider factory installed; no device attestation exists here, so a token request fails unless the
// debug provider (as on an emulator) is installed, which gives a token made on this device.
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

        /// <summary>No attestation exists on this device: the request fails as it does without a provider, unless the debug provider is installed.</summary>
        public Android.Gms.Tasks.Task GetAppCheckToken(bool forceRefresh) => ProviderFactory is Debug.DebugAppCheckProviderFactory
            ? new Android.Gms.Tasks.Task(new AppCheckTokenResult { Token = Guid.NewGuid().ToString("N"), ExpireTimeMillis = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds() })
            : new Android.Gms.Tasks.Task(null, new Java.Lang.Exception(ProviderFactory == null ? "No App Check provider installed" : "Device attestation is not available"));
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
