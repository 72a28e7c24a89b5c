// Stands in for the Android part of the NativeMedia package (NativeMedia.Platform): it keeps the activity that the
// gallery and camera would start from, and takes activity results only for requests it started itself. The gallery
// stand-in starts none, so every other result is left to the activity.
using Android.App;
using Android.Content;
using Android.OS;

namespace NativeMedia
{
    public static class Platform
    {
        static readonly HashSet<int> PendingRequestCodes = new HashSet<int>();

        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle savedInstanceState) => CurrentActivity = activity;

        public static bool CheckCanProcessResult(int requestCode, Result resultCode, Intent data) => PendingRequestCodes.Contains(requestCode);

        public static void OnActivityResult(int requestCode, Result resultCode, Intent data) => PendingRequestCodes.Remove(requestCode);
    }
}
