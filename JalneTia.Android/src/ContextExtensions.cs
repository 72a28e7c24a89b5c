using Android.Content;

namespace JalneTia;

    public static class ContextExtensions
    {
        /// <summary>
        /// Converts dp to pixels.
        /// </summary>
        /// <returns>Pixels value.</returns>
        /// <param name="context">Android Context.</param>
        /// <param name="dips">DIP value.</param>
        public static int DipsToPixels(this Context context, int dips)
        {
            var density = context.Resources.DisplayMetrics.Density;
            return Convert.ToInt32(dips * density);
        }

        /// <summary>
        /// Converts pixels to dp.
        /// </summary>
        /// <returns>DIP value.</returns>
        /// <param name="context">Android Context.</param>
        /// <param name="pixels">Pixel value.</param>
        public static int PixelsToDips(this Context context, int pixels)
        {
            var density = context.Resources.DisplayMetrics.Density;
            return Convert.ToInt32(pixels / density);
        }
}
