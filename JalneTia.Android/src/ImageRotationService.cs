/*
 * Reads an image's EXIF orientation and bakes that rotation into its pixels. GetRotation maps only
 * the three pure rotation tags. Missing tags, the normal value and flipped or transposed
 * orientations all map to no rotation. RotateImage takes the given rotation, or falls back to
 * GetRotation on the image's own bytes, turns it into degrees, builds a rotation matrix and
 * redraws the bitmap through it.
 */
using Android.Graphics;
using Mellatra.Core.Application.Attachments.Images;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Matrix = Android.Graphics.Matrix;
using IImage = Microsoft.Maui.Graphics.IImage;
using MemoryStream = System.IO.MemoryStream;

namespace JalneTia;

public class ImageRotationService : IImageRotationService
{
    public ImageRotation GetRotation(byte[] imageData)
    {
        using var stream = new MemoryStream(imageData);
        var exif = new AndroidX.ExifInterface.Media.ExifInterface(stream);
        // When the tag is missing, the normal orientation is used, so the result is
        // OrientationRotate0.
        int orientation = exif.GetAttributeInt(AndroidX.ExifInterface.Media.ExifInterface.TagOrientation, defaultValue: AndroidX.ExifInterface.Media.ExifInterface.OrientationNormal);

        var imageRotation = ImageRotation.OrientationRotate0;

        switch (orientation)
        {
            case AndroidX.ExifInterface.Media.ExifInterface.OrientationRotate90:
                imageRotation = ImageRotation.OrientationRotate90;
                break;
            case AndroidX.ExifInterface.Media.ExifInterface.OrientationRotate180:
                imageRotation = ImageRotation.OrientationRotate180;
                break;
            case AndroidX.ExifInterface.Media.ExifInterface.OrientationRotate270:
                imageRotation = ImageRotation.OrientationRotate270;
                break;
        }

        return imageRotation;
    }

    public IImage RotateImage(IImage image, ImageFormat imageFormat, ImageRotation? rotation = null)
    {
        // An image with no native bitmap is returned unchanged, and no EXIF data is read for it.
        var nativeImage = image.AsBitmap();
        if (nativeImage == null)
        {
            return image;
        }

        // The EXIF fallback is read only when no rotation was passed in.
        rotation ??= GetRotation(image.AsBytes());
        var orientation = ConvertFromImageRotationToAngle(rotation.Value);
        var matrix = CreateMatrix(orientation);
        // Filtering is enabled for smoother results; a 90 or 270 rotation swaps width and height.
        // The rotated bitmap is encoded in the image's own format, as a platform image holds encoded bytes.
        using var stream = new MemoryStream();
        // Every format other than Jpeg is written as PNG, and the result is labelled with the
        // caller's imageFormat.
        Bitmap.CreateBitmap(nativeImage, 0, 0, nativeImage.Width, nativeImage.Height, matrix, true).Compress(imageFormat == ImageFormat.Jpeg ? Bitmap.CompressFormat.Jpeg : Bitmap.CompressFormat.Png, 100, stream);
        return new PlatformImage(stream.ToArray(), imageFormat);
    }

    private Matrix CreateMatrix(int orientation)
    {
        var matrix = new Matrix();
        matrix.SetRotate((float)orientation);
        return matrix;
    }

    private int ConvertFromImageRotationToAngle(ImageRotation imageRotation)
    {
        // Any other value, including OrientationRotate0, becomes 0 degrees, which leaves the
        // pixels as they are.
        return imageRotation switch
        {
            ImageRotation.OrientationRotate90 => 90,
            ImageRotation.OrientationRotate180 => 180,
            ImageRotation.OrientationRotate270 => 270,
            _ => 0
        };
    }
}
