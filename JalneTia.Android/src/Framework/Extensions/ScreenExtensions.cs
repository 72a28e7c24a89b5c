/*
 * Converts between pixels and density-independent pixels using the display density: a 1080 px wide
 * screen at density 2.625 is 411 dp, the cast dropping the fraction.
 */
using Android.Util;

namespace JalneTia.Framework.Extensions
{
	public static class ScreenExtensions
	{
		public static int GetScreenHeightDp(this DisplayMetrics dm)
		{
			return ConvertPixelstoDp(dm.HeightPixels, dm.Density);
		}

		public static int GetScreenWidthDp(this DisplayMetrics dm)
		{
			return ConvertPixelstoDp(dm.WidthPixels, dm.Density);
		}

		public static float ConvertDpToPixels(this DisplayMetrics dm, int measureDp)
		{
			return dm.Density*(measureDp);
		}
		
		private static int ConvertPixelstoDp(float pixels, float density)
		{
			return (int)((pixels) / density);
		}
	}
}
