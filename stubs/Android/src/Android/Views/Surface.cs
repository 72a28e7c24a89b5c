// Stands in for Android.Views.Surface and Android.Views.SurfaceView (Mono.Android) as the Java
// bindings name them (LiTr's decoders and renderers take a Surface, CaldeTra draws SurfaceViews);
// nothing is drawn. (Written by the bindings helper: neither type existed in the stand-in yet.)
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Register("android/view/Surface", DoNotGenerateAcw = true)]
    public partial class Surface : Java.Lang.Object
    {
        protected Surface(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/view/SurfaceView", DoNotGenerateAcw = true)]
    public partial class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }
    }
}
