/*
 * A LinearLayout that draws the FocusedBackground drawable and takes on its children's drawable
 * states, so a state-dependent background reacts when a child inside it, for example, gains focus.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class FocusedBorder : LinearLayout
    {
        public FocusedBorder(Context context) : base(context)
        {
            Initialize();
        }

        public FocusedBorder(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected FocusedBorder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        private void Initialize()
        {
            Background = ContextCompat.GetDrawable(Context, Resource.Drawable.FocusedBackground);
            SetAddStatesFromChildren(true);
        }
    }
}
