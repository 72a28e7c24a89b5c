// Stand-in for Mono.Android's Android.Media.MediaMetadataRetriever: reads a video's width, height
// and bitrate from its MP4/3GP container (moov: mvhd duration, the video trak's tkhd size) as the
// platform's extractor would; a file it cannot read fails in SetDataSource.
// (Written by the bindings helper: no Android.Media.MediaMetadataRetriever existed in the stand-in yet.)
using System.Buffers.Binary;
using Android.Runtime;

namespace Android.Media
{
    public enum MetadataKey
    {
        VideoWidth = 18,
        VideoHeight = 19,
        Bitrate = 20,
    }

    [Register("android/media/MediaMetadataRetriever", DoNotGenerateAcw = true)]
    public partial class MediaMetadataRetriever : Java.Lang.Object
    {
        readonly Dictionary<MetadataKey, string> metadata = new Dictionary<MetadataKey, string>();

        public void SetDataSource(Android.Content.Context context, Android.Net.Uri uri)
        {
            byte[] data;
            try
            {
                using var stream = context.ContentResolver.OpenInputStream(uri);
                using var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
            catch (Java.IO.FileNotFoundException)
            {
                throw new Java.Lang.IllegalArgumentException("setDataSource failed: status = 0x80000000");
            }
            Read(data);
        }

        public void SetDataSource(string path)
        {
            if (path == null || !File.Exists(path))
                throw new Java.Lang.IllegalArgumentException("setDataSource failed: status = 0x80000000");
            Read(File.ReadAllBytes(path));
        }

        /// <summary>The value as text, or null when the source does not have it.</summary>
        public string ExtractMetadata(MetadataKey keyCode) => metadata.TryGetValue(keyCode, out var value) ? value : null;

        public void Release() => metadata.Clear();

        void Read(byte[] data)
        {
            var moov = Boxes(data, 0, data.Length).FirstOrDefault(b => b.Type == "moov");
            if (moov.Type == null)
                throw new Java.Lang.RuntimeException("setDataSource failed: status = 0x80000000");
            long timescale = 0, duration = 0;
            foreach (var box in Boxes(data, moov.Start, moov.End))
            {
                if (box.Type == "mvhd")
                {
                    bool v1 = data[box.Start] == 1;
                    timescale = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(box.Start + (v1 ? 20 : 12)));
                    duration = v1 ? (long)BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(box.Start + 24))
                        : BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(box.Start + 16));
                }
                else if (box.Type == "trak" && IsVideo(data, box) && !metadata.ContainsKey(MetadataKey.VideoWidth))
                {
                    var tkhd = Boxes(data, box.Start, box.End).FirstOrDefault(b => b.Type == "tkhd");
                    if (tkhd.Type != null)
                    {
                        metadata[MetadataKey.VideoWidth] = (BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(tkhd.End - 8)) >> 16).ToString();
                        metadata[MetadataKey.VideoHeight] = (BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(tkhd.End - 4)) >> 16).ToString();
                    }
                }
            }
            if (timescale > 0 && duration > 0)
                metadata[MetadataKey.Bitrate] = (data.LongLength * 8 * timescale / duration).ToString();
        }

        static bool IsVideo(byte[] data, (string Type, int Start, int End) trak)
        {
            var mdia = Boxes(data, trak.Start, trak.End).FirstOrDefault(b => b.Type == "mdia");
            var hdlr = mdia.Type == null ? default : Boxes(data, mdia.Start, mdia.End).FirstOrDefault(b => b.Type == "hdlr");
            return hdlr.Type != null && hdlr.End - hdlr.Start >= 12 && System.Text.Encoding.ASCII.GetString(data, hdlr.Start + 8, 4) == "vide";
        }

        /// <summary>The ISO base media boxes between start and end: type and content range.</summary>
        static IEnumerable<(string Type, int Start, int End)> Boxes(byte[] data, int start, int end)
        {
            for (int at = start; at + 8 <= end;)
            {
                long size = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(at));
                string type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                int header = 8;
                if (size == 1 && at + 16 <= end)
                {
                    size = (long)BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(at + 8));
                    header = 16;
                }
                else if (size == 0)
                {
                    size = end - at;
                }
                if (size < header || at + size > end)
                    yield break;
                yield return (type, at + header, (int)(at + size));
                at += (int)size;
            }
        }
    }
}
