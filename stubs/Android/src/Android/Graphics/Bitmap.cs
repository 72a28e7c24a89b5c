// Stands in for Android.Graphics Bitmap and BitmapFactory (Mono.Android), backed by SkiaSharp so images really decode, scale, rotate and compress.
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Sk;

        internal Bitmap(SKBitmap sk) { Sk = sk; }

        public int Width => Sk.Width;
        public int Height => Sk.Height;
        public int ByteCount => Sk.ByteCount;
        public bool IsRecycled => Sk == null;
        /// <summary>
        /// Always true here, though Android's BitmapFactory gives immutable bitmaps unless
        /// InMutable is set.
        /// </summary>
        public bool IsMutable => true;
        public int Density { get; set; } = 160;

        /// <summary>
        /// Does nothing, so IsRecycled stays false afterwards, unlike Android, where recycling
        /// makes it true.
        /// </summary>
        public void Recycle() { }
        public int GetPixel(int x, int y) => (int)(uint)Sk.GetPixel(x, y);
        public void SetPixel(int x, int y, int color) => Sk.SetPixel(x, y, (SKColor)(uint)color);
        public void EraseColor(int color) => Sk.Erase((SKColor)(uint)color);

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var skFormat = format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Webp;
            using var data = SKImage.FromBitmap(Sk).Encode(skFormat, quality);
            if (data == null)
                return false;
            data.SaveTo(stream);
            return true;
        }

        /// <summary>
        /// Config and isMutable are ignored, so the copy keeps the source's pixel format, where
        /// Android converts to the config asked for.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable) => new Bitmap(Sk.Copy());

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var sk = new SKBitmap(width, height);
            sk.Erase(SKColors.Transparent);
            return new Bitmap(sk);
        }

        public static Bitmap CreateBitmap(Bitmap source) => new Bitmap(source.Sk.Copy());

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => CreateBitmap(source, x, y, width, height, null, false);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var matrix = m?.Value ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap((int)System.Math.Round(bounds.Width), (int)System.Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(ref matrix);
                canvas.DrawBitmap(source.Sk, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height));
            }
            return new Bitmap(result);
        }

        /// <summary>
        /// Sizes under 1 are raised to 1 here, where Android throws IllegalArgumentException for a
        /// width or height that is not positive.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
            => new Bitmap(src.Sk.Resize(new SKImageInfo(System.Math.Max(1, dstWidth), System.Math.Max(1, dstHeight)), filter ? SKFilterQuality.Medium : SKFilterQuality.None));

        public enum CompressFormat { Jpeg, Png, Webp, WebpLossless, WebpLossy }

        public enum Config { Alpha8, Argb4444, Argb8888, Hardware, Rgb565, RgbaF16 }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds;
            public int InSampleSize;
            public bool InMutable;
            public int OutWidth;
            public int OutHeight;
            public Bitmap.Config InPreferredConfig;
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
                return null;
            return DecodeByteArray(File.ReadAllBytes(pathName), 0, (int)new FileInfo(pathName).Length, opts);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            if (data == null)
                return null;
            var bytes = offset == 0 && length == data.Length ? data : data.AsSpan(offset, length).ToArray();
            // As Android's: what is no image decodes to null (its size -1), and bounds are read without decoding.
            using var codec = SKCodec.Create(new SKMemoryStream(bytes));
            if (opts != null)
                opts.OutWidth = opts.OutHeight = -1;
            if (codec == null)
                return null;
            if (opts != null)
            {
                opts.OutWidth = codec.Info.Width;
                opts.OutHeight = codec.Info.Height;
                if (opts.InJustDecodeBounds)
                    return null;
            }
            var sk = SKBitmap.Decode(codec);
            if (sk == null)
                return null;
            if (opts?.InSampleSize > 1)
                sk = sk.Resize(new SKImageInfo(System.Math.Max(1, sk.Width / opts.InSampleSize), System.Math.Max(1, sk.Height / opts.InSampleSize)), SKFilterQuality.Medium);
            return new Bitmap(sk);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return DecodeByteArray(ms.ToArray(), 0, (int)ms.Length);
        }

        // Drawables are blank placeholders: a resource decodes to a small transparent bitmap.
        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => Bitmap.CreateBitmap(24, 24, Bitmap.Config.Argb8888);
    }
}
