/*
 * SkiaSharp bitmap extensions: one builds a recoloured copy pixel by pixel, the other encodes a
 * bitmap to bytes.
 */
using SkiaSharp;

namespace JalneTia.Common.Application.Extensions
{
        public static class SkiaHelper
    {
        public static SKBitmap ReplaceColor(this SKBitmap originalBitmap, SKColor oldColor, SKColor newColor)
        {
            // The source bitmap is left unchanged; only pixels that exactly equal oldColor, alpha
            // included, are swapped, and every other pixel is copied as read.
            var modifiedBitmap = new SKBitmap(originalBitmap.Width, originalBitmap.Height);

            for (int x = 0; x < originalBitmap.Width; x++)
            {
                for (int y = 0; y < originalBitmap.Height; y++)
                {
                    var oldPixel = originalBitmap.GetPixel(x, y);
                    modifiedBitmap.SetPixel(x, y, oldPixel == oldColor ? newColor : oldPixel);
                }
            }

            return modifiedBitmap;
        }

        public static byte[] ToByteArray(this SKBitmap bitmap, SKEncodedImageFormat format = SKEncodedImageFormat.Png, int quality = 100)
        {
            // Encode returns an SKData that is copied into a managed byte array; quality defaults
            // to 100 and format to PNG.
            return bitmap.Encode(format, quality).ToArray();
        }
    }
}
