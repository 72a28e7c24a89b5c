/*
 * Wraps the platform horizontal scroll view so managed code can subscribe to scrolling as a plain
 * .NET event. The constructors only forward to the base ones.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    /// <summary>
    /// Android HorizontalScrollView that reports each scroll through ScrollChanged, so tab and
    /// navigation bars can refresh their arrows.
    /// </summary>
    public class HorizontalScrollView : global::Android.Widget.HorizontalScrollView
    {
        public event EventHandler ScrollChanged;

        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// The runtime uses this constructor when it wraps an existing Java instance of the view.
        /// </summary>
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            // Raised after the base handler has run, so the view's scroll position is already
            // updated. Subscribers get no offsets and must query the view themselves.
            ScrollChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
