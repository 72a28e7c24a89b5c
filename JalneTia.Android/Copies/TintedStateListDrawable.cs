/*
 * A state list drawable that tints the selected child with a per-state color. Colors are stored in
 * the order states are added, so they line up with the index SelectDrawable receives only when
 * every state is added through the three-argument AddState.
 */
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Runtime;

namespace JalneTia
{
	public class TintedStateListDrawable : StateListDrawable
    {
	    private List<Color> _tintColors = new List<Color>();

		public TintedStateListDrawable() { }

		protected TintedStateListDrawable(System.IntPtr javaReference, JniHandleOwnership transfer) 
            : base(javaReference, transfer) { }

		public void AddState(int[] stateSet, Drawable drawable, Color tintColor)
		{
			_tintColors.Add(tintColor);
			AddState(stateSet, drawable);
		}

		public override bool SelectDrawable(int idx)
		{
			// An index with no color, including -1 for no matching state, clears the filter.
			if (idx >= 0 && idx < _tintColors.Count)
				SetColorFilter(_tintColors[idx], PorterDuff.Mode.SrcAtop);
			else
				ClearColorFilter();

			return base.SelectDrawable(idx);
		}
	}
}
