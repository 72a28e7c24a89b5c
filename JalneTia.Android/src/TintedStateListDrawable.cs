/*
 * Pairs a tint color with each state added through the three-argument AddState and, whenever a
 * state's drawable is selected, applies that color as a color filter; an index without a stored
 * color clears the filter instead.
 */
using System;
using System.Collections.Generic;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace JalneTia
{
    public class TintedStateListDrawable : StateListDrawable
    {
        List<Color> _tintColors = new List<Color>();

        public TintedStateListDrawable() : base() { }

        protected TintedStateListDrawable(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void AddState(int[] stateSet, Drawable drawable, Color tintColor)
        {
            // Colors are stored in add order, so list index i matches the i-th state only while
            // every state is added through this overload.
            _tintColors.Add(tintColor);
            base.AddState(stateSet, drawable);
        }

        public override bool SelectDrawable(int idx)
        {
            if (idx >= 0 && idx < _tintColors.Count)
            {
                SetColorFilter(_tintColors[idx], PorterDuff.Mode.SrcAtop);
            }
            else
            {
                ClearColorFilter();
            }
            return base.SelectDrawable(idx);
        }
    }
}
