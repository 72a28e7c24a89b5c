/*
 * A linear layout drawn with the search box border drawable, whose drawable state follows that of
 * its children. Every constructor applies the same setup.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class SearchViewFocusedBorder : LinearLayout
    {
        public SearchViewFocusedBorder(Context context) : base(context)
        {
            Initialize();
        }

        public SearchViewFocusedBorder(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected SearchViewFocusedBorder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        void Initialize()
        {
            Background = ContextCompat.GetDrawable(Context, Resource.Drawable.searchbox_border);
            // Child states such as focus are merged into this layout's drawable state, so a
            // state-dependent border can change when a child gains focus.
            SetAddStatesFromChildren(true);
        }
    }
}
