/*
 * Re-encodes any image that Android can decode as a JPEG at quality 100. Bytes that cannot be
 * decoded give an empty array instead of an exception.
 */
using Android.Graphics;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using MemoryStream = System.IO.MemoryStream;

namespace JalneTia;

public class ImageFormatConverterService : IImageFormatConverterService
{
    public byte[] ConvertToJpeg(byte[] imageData)
    {
        using var originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
        if (originalImage == null)
        {
            return Array.Empty<byte>();
        }

        // Compression is done on a full-size copy of the decoded bitmap.
        var converted = Bitmap.CreateBitmap(originalImage, 0, 0, originalImage.Width, originalImage.Height);

        using var stream = new MemoryStream();
        converted.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
        return stream.ToArray();
    }
}
