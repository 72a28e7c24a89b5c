// Stands in for the Android part of the NativeMedia package (NativeMedia.Platform): it keeps the activity that the
// gallery and camera would start from. It would take activity results only for requests it started itself; the gallery
// stand-in starts none, so every result is left to the activity.
using Android.App;
using Android.Content;
using Android.OS;

namespace NativeMedia
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle savedInstanceState) => CurrentActivity = activity;

        public static bool CheckCanProcessResult(int requestCode, Result resultCode, Intent data) => false;

        public static void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
    }
}
