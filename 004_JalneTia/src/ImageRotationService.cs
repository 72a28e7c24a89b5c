using Android.Graphics;
using Matrix = Android.Graphics.Matrix;

namespace JalneTia;

public class ImageRotationService : IImageRotationService
{
    /// <summary>
    /// Maps EXIF orientation to a clockwise rotation: 6 is 90, 3 is 180, 8 is 270; missing tags
    /// default to 1, and mirrored values fall back to 0.
    /// </summary>
    public ImageRotation GetRotation(byte[] imageData)
    {
        using var stream = new MemoryStream(imageData);
        var exif = new AndroidX.ExifInterface.Media.ExifInterface(stream);
        int orientation = exif.GetAttributeInt(AndroidX.ExifInterface.Media.ExifInterface.TagOrientation, defaultValue: 1);

        var imageRotation = ImageRotation.Rotation0;

        switch (orientation)
        {
            case 6:
                imageRotation = ImageRotation.Rotation90;
                break;
            case 3:
                imageRotation = ImageRotation.Rotation180;
                break;
            case 8:
                imageRotation = ImageRotation.Rotation270;
                break;
        }

        return imageRotation;
    }

    /// <summary>
    /// Returns the input untouched when it has no native bitmap. Without an explicit rotation the
    /// EXIF data is read from the image bytes.
    /// </summary>
    public IImage RotateImage(IImage image, ImageFormat imageFormat, ImageRotation? rotation = null)
    {
        var nativeImage = image.AsBitmap();
        if (nativeImage == null)
        {
            return image;
        }

        rotation ??= GetRotation(image.AsBytes());
        var orientation = ConvertFromImageRotationToAngle(rotation.Value);
        var matrix = CreateMatrix(orientation);
        // Filtering is enabled for smoother results; a 90 or 270 rotation swaps width and height.
        return new PlatformImage(Bitmap.CreateBitmap(nativeImage, 0, 0, nativeImage.Width, nativeImage.Height, matrix, true));
    }

    private Matrix CreateMatrix(int orientation)
    {
        var matrix = new Matrix();
        matrix.SetRotate((float)orientation);
        return matrix;
    }

    private int ConvertFromImageRotationToAngle(ImageRotation imageRotation)
    {
        return imageRotation switch
        {
            ImageRotation.Rotation90 => 90,
            ImageRotation.Rotation180 => 180,
            ImageRotation.Rotation270 => 270,
            _ => 0
        };
    }
}
