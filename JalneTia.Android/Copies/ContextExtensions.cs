/*
 * Converts between density-independent pixels and physical pixels using the context's display
 * density; at density 2.0, 10 dips become 20 pixels, and 25 pixels give 12.5, which
 * Convert.ToInt32 rounds to the even 12.
 */
using Android.Content.Res;

namespace JalneTia
{
	public static class ContextExtensions
	{
		public static int DipsToPixels(this Android.Content.Context context, int dips)
		{
			var scale = context.Resources.DisplayMetrics.Density;
			return System.Convert.ToInt32(dips * scale);
		}

		public static int PixelsToDips(this Android.Content.Context context, int pixels)
		{
			var scale = context.Resources.DisplayMetrics.Density;
			return System.Convert.ToInt32(pixels / scale);
		}
	}
}
