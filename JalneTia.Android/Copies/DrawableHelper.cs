/*
 * Extension helpers for drawables: they make a separate instance from a drawable's constant state,
 * and they tint a drawable with a source-in color filter chosen by API level.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Java.Lang;

namespace JalneTia
{
	public static class DrawableHelper
	{
		public static Drawable Clone(this Drawable drawable)
		{
			return drawable.GetConstantState().NewDrawable();
		}

		public static void TintDrawable(this Drawable drawable, Color color)
		{
			// Android 10 (API 29) and later take a BlendModeColorFilter, and older versions use
			// the PorterDuff overload; in both cases SrcIn keeps the drawable's alpha and replaces
			// its colors with the tint.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
				drawable.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcIn));
			else
				drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
		}
	}
}
