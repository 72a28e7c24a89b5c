/*
 * Shrinks, straightens and re-encodes photo bytes with SkiaSharp. The public byte-array
 * ProcessImage wraps the input in a stream; the private overload decodes it at a reduced size,
 * rotates it by the given angle or by one read from the image's origin, and encodes it again at
 * quality 90. When processing throws, the error is reported and the caller gets the original bytes
 * back.
 */
using System;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace JalneTia
{
    public class ImageProcessingHelper
    {
        static SKBitmap ReduceImageResolution(Stream imageStream, out SKEncodedImageFormat encodedImageFormat, out SKCodecOrigin codecOrigin)
        {
            using (var data = SKData.Create(imageStream))
            {
                using (var codec = SKCodec.Create(data))
                {
                    codecOrigin = codec.Origin;
                    encodedImageFormat = codec.EncodedFormat;

                    float maximumWidth = AppSettings.MaximumPhotoResolutionWidth;
                    // Portrait images, taller than wide, use the height limit instead. The scale
                    // is limit over width: a 4000-pixel-wide photo with a 2000 limit gets 0.5, and
                    // the codec returns the nearest size it supports.
                    if (codec.Info.Width < codec.Info.Height)
                        maximumWidth = AppSettings.MaximumPhotoResolutionHeight;
                    var scaledSize = codec.GetScaledDimensions(maximumWidth / codec.Info.Width);
                    var nativeInfo = new SKImageInfo(scaledSize.Width, scaledSize.Height);
                    return SKBitmap.Decode(codec, nativeInfo);
                }
            }
        }

        /// <summary>
        /// Handles only 90, 180 and 270 degrees; any other angle returns the bitmap unchanged.
        /// </summary>
        static SKBitmap Rotate(SKBitmap bitmap, int rotationAngle)
        {
            if (rotationAngle == 90)
            {
                // A quarter turn swaps width and height, so it draws into a new bitmap;
                // translating by the new width first keeps the rotated image on the canvas.
                var bitmap90 = new SKBitmap(bitmap.Height, bitmap.Width, false);

                using (var canvas = new SKCanvas(bitmap90))
                {
                    canvas.Translate(bitmap90.Width, 0);
                    canvas.RotateDegrees(rotationAngle);
                    canvas.DrawBitmap(bitmap, 0, 0);
                    return bitmap90;
                }
            }
            if (rotationAngle == 180)
            {
                // A half turn keeps the size, so the bitmap is drawn onto itself from a copy,
                // rotated about its centre.
                using (var canvas = new SKCanvas(bitmap))
                {
                    canvas.RotateDegrees(rotationAngle, bitmap.Width / 2, bitmap.Height / 2);
                    canvas.DrawBitmap(bitmap.Copy(), 0, 0);
                    return bitmap;
                }
            }
            if (rotationAngle == 270)
            {
                var bitmap270 = new SKBitmap(bitmap.Height, bitmap.Width, false);

                using (var canvas = new SKCanvas(bitmap270))
                {
                    canvas.Translate(0, bitmap270.Height);
                    canvas.RotateDegrees(rotationAngle);
                    canvas.DrawBitmap(bitmap, 0, 0);
                    return bitmap270;
                }
            }

            return bitmap;
        }

        public static byte[] ProcessImage(byte[] imageBytes, int? rotationAngle)
        {
            using (var stream = new MemoryStream(imageBytes))
            {
                var result = ProcessImage(stream, rotationAngle);
                // A null result means processing failed, so the unprocessed bytes are returned
                // instead.
                return result ?? imageBytes;
            }

        }

        public static string GetMimeType(string filename)
        {
            return MimeTypes.GetMimeType(filename);
        }

        /// <summary>
        /// Case-insensitive substring test; mimeType must not be null.
        /// </summary>
        public static bool IsImageData(string mimeType) => mimeType.ToLower().Contains("image");

        static byte[] ProcessImage(Stream imageStream, int? rotationAngle)
        {
            try
            {
                var bitmap = ReduceImageResolution(imageStream, out var encodedImageFormat, out var codecOrigin);

                if (rotationAngle == null)
                    rotationAngle = GetUnderterminedOrientationAngle(codecOrigin);

                if (rotationAngle != CameraOrientation.Landscape0)
                {
                    var rotated = Rotate(bitmap, rotationAngle.Value);
                    // Rotate may return the same instance, so the old bitmap is disposed only when
                    // a new one replaced it.
                    if (rotated != bitmap)
                        bitmap.Dispose();
                    bitmap = rotated;
                }

                using (bitmap)
                using (var img = SKImage.FromBitmap(bitmap))
                {
                    var encoded = img.Encode(encodedImageFormat, 90);
                    // If the source format cannot be encoded, Encode returns null and PNG is used
                    // instead.
                    encoded ??= img.Encode(SKEncodedImageFormat.Png, 90);
                
                    using (encoded)
                        return encoded.ToArray();
                }
            }
            catch (Exception ex)
            {
                ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);
                return null;
            }
        }

        /// <summary>
        /// Only RightTop, BottomRight and LeftBottom origins need turning; every other origin,
        /// mirrored ones included, counts as none.
        /// </summary>
        public static int GetUnderterminedOrientationAngle(SKCodecOrigin codecOrigin)
        {
            switch (codecOrigin)
            {
                case SKCodecOrigin.RightTop:
                    return CameraOrientation.Portrait90;
                case SKCodecOrigin.BottomRight:
                    return CameraOrientation.Landscape180;
                case SKCodecOrigin.LeftBottom:
                    return CameraOrientation.Portrait270;
            }

            return CameraOrientation.Landscape0;
        }
    }
}
