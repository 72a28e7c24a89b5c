// Stands in for the Android member of Microsoft.Maui.Graphics.Platform that the net10.0 Microsoft.Maui.Graphics
// package leaves out (IImage.AsBitmap): a platform image's encoded bytes decode to an Android bitmap; any other image
// has no native bitmap.
using Android.Graphics;

namespace Microsoft.Maui.Graphics.Platform
{
    public static class PlatformImageAndroidExtensions
    {
        public static Bitmap AsBitmap(this IImage image)
            => image is PlatformImage platformImage && platformImage.Bytes is { Length: > 0 } bytes ? BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) : null;
    }
}
