// Stands in for the Android views of SkiaSharp.Views (SkiaSharp.Views.Android): SKCanvasView, an Android view that
// raises PaintSurface with a Skia surface of its own size each time it is drawn.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using View = Android.Views.View;

namespace SkiaSharp.Views.Android
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public SKCanvasView(Context context) : base(context) { }
        public SKCanvasView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SKCanvasView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var info = new SKImageInfo(Math.Max(1, Width), Math.Max(1, Height));
            using var surface = SKSurface.Create(info);
            OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
    }
}
