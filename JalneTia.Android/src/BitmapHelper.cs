/*
 * Extension methods for Android bitmaps: shrinking one to fit a bounding size while keeping its
 * aspect ratio, encoding it as JPEG bytes, and wrapping it in a drawable.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using System.IO;
using static Android.Graphics.BitmapFactory;

namespace JalneTia
{
    public static class BitmapHelper
    {
        /// <summary>
        /// Never enlarges, because each scale starts at 1. Example: 4000x3000 into 1000x1000 gives
        /// a width scale of 0.25 and a height scale of about 0.333. The smaller, 0.25, yields
        /// 1000x750.
        /// </summary>
        public static Bitmap Resize(this Bitmap bitmap, System.Drawing.Size maxSize)
        {
            // Calculate scale factors for width and height
            float widthScale = 1;
            float heightScale = 1;
            if (bitmap.Width > maxSize.Width)
            {
                widthScale = (float)maxSize.Width / (float)bitmap.Width;
            }

            if (bitmap.Height > maxSize.Height)
            {
                heightScale = (float)maxSize.Height / (float)bitmap.Height;
            }
            
            // Choose the smallest scale factor (to make the "fill" work)
            var scaleFactor = (double)System.Math.Min(heightScale, widthScale);

            // Scale the bitmap to the new size, and return it
            var width = (int)System.Math.Round(bitmap.Width * scaleFactor);
            var height = (int)System.Math.Round(bitmap.Height * scaleFactor);
            return Bitmap.CreateScaledBitmap(bitmap, width, height, false);
        }

        public static byte[] ToJpeg(this Bitmap bitmap)
        {
            using (var memoryStream = new MemoryStream())
            {
                const int quality = 90;
                // Quality 90 on the 0–100 scale. The compressed bytes are then copied out of the
                // stream.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg!, quality, memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static Drawable ToDrawable(this Bitmap bitmap)
        {
            return new BitmapDrawable(bitmap);
        }
    }
}
