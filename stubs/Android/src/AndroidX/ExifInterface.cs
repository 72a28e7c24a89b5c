// Stands in for AndroidX.ExifInterface (Xamarin.AndroidX.ExifInterface): reads an image's EXIF orientation, decoded
// with SkiaSharp from the image bytes; other attributes are not read and answer the caller's default.
using SkiaSharp;

namespace AndroidX.ExifInterface.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const int OrientationUndefined = 0;
        public const int OrientationNormal = 1;
        public const int OrientationRotate180 = 3;
        public const int OrientationRotate90 = 6;
        public const int OrientationRotate270 = 8;

        readonly int _orientation;

        public ExifInterface(Stream inputStream)
        {
            using var codec = SKCodec.Create(inputStream);
            _orientation = codec == null ? OrientationUndefined : (int)codec.EncodedOrigin;
        }

        public ExifInterface(string filename) : this(File.OpenRead(filename)) { }

        public int GetAttributeInt(string tag, int defaultValue)
            => tag == TagOrientation && _orientation != OrientationUndefined ? _orientation : defaultValue;
    }
}
