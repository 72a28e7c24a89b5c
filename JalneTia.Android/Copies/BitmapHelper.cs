/*
 * Extension methods that convert Android bitmaps: shrink one to fit a bounding size, encode it as
 * JPEG bytes, or wrap it as a Drawable.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using System.IO;

namespace JalneTia
{
    public static class BitmapHelper
    {
        /// <summary>
        /// Only scales down and keeps the aspect ratio; each axis factor is 1 or max/actual, and
        /// the smaller factor applies to both. Example: 2000x1000 into 1000x1000 gives factors 0.5
        /// and 1, so 1000x500.
        /// </summary>
        public static Bitmap Resize(this Bitmap bitmap, System.Drawing.Size maxSize)
        {
            float widthScale = 1f;
            float heightScale =1f;

            if(bitmap.Width > maxSize.Width)
                widthScale = (float)maxSize.Width/(float)bitmap.Width;

			if (bitmap.Height > maxSize.Height)
				heightScale = (float)maxSize.Height / (float)bitmap.Height;

            double ratio = System.Math.Min(heightScale, widthScale);

            // heightValue holds the scaled width and widthValue the scaled height, and they are
            // passed in that order as width, then height.
            int heightValue = (int)System.Math.Round((bitmap.Width * ratio));
            int widthValue = (int)System.Math.Round((bitmap.Height * ratio));

            return Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, heightValue, widthValue, false);
        }

        public static byte [] ToJpeg(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                var quality = 90;
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);

				return stream.ToArray();
            }
        }

        public static Drawable ToDrawable(this Bitmap bitmap)
        {
            return new BitmapDrawable(bitmap);
        }
    }
}
