/*
 * Clones drawables from their constant state and tints them with a source-in color filter.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace JalneTia;

    public static class DrawableHelper
    {
        public static Drawable Clone(this Drawable drawable) =>
          drawable.GetConstantState().NewDrawable();

  public static void TintDrawable(this Drawable drawable, Color color)
        {
            // API Q and later use BlendModeColorFilter; older versions use the PorterDuff
            // overload.
            if (((int)Build.VERSION.SdkInt) >= (int)BuildVersionCodes.Q)
            {
                drawable.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcIn));
            }
            else
            {
                drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
            }
        }
}
