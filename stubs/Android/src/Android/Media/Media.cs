// Stands in for Android.Media (Mono.Android): MediaMetadataRetriever reads an MP4/3GP/MOV file's boxes for size, duration and bit rate; MediaFormat keeps keys; AudioAttributes and RingtoneManager give the values the code sets.
using Android.Content;

namespace Android.Media
{
    public enum MetadataKey { Duration = 9, VideoWidth = 18, VideoHeight = 19, Bitrate = 20, VideoRotation = 24, MimeType = 12, HasVideo = 17, HasAudio = 16, CaptureFramerate = 25 }

    public class MediaMetadataRetriever : Java.Lang.Object
    {
        readonly Dictionary<MetadataKey, string> _values = new Dictionary<MetadataKey, string>();

        public void SetDataSource(string path) => Read(path);
        public void SetDataSource(Context context, Android.Net.Uri uri) => Read(ContentResolver.PathOf(uri));

        /// <summary>
        /// Only duration, bit rate, MIME type, width, height and has-video are ever filled.
        /// Rotation, has-audio and frame rate give null here, though Android can report them.
        /// </summary>
        public string ExtractMetadata(MetadataKey keyCode) => _values.TryGetValue(keyCode, out var v) ? v : null;
        public void Release() => _values.Clear();
        public void Close() => Release();

        void Read(string path)
        {
            if (path == null || !System.IO.File.Exists(path))
                throw new Java.Lang.IllegalArgumentException("setDataSource failed: " + path);
            _values.Clear();
            using var stream = System.IO.File.OpenRead(path);
            using var reader = new BinaryReader(stream);
            long durationMs = 0;
            Walk(reader, 0, stream.Length, ref durationMs);
            if (durationMs > 0)
            {
                _values[MetadataKey.Duration] = durationMs.ToString();
                // Bit rate is the whole file size over the duration. For example, 1,000,000 bytes
                // over 4000 ms gives 8,000,000 × 1000 / 4000 = 2,000,000.
                _values[MetadataKey.Bitrate] = (stream.Length * 8 * 1000 / durationMs).ToString();
            }
            // The MIME type comes from the file extension, falling back to video/mp4, not from the
            // container's contents.
            _values[MetadataKey.MimeType] = Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(System.IO.Path.GetExtension(path).TrimStart('.')) ?? "video/mp4";
        }

        static uint U32(BinaryReader r) { var b = r.ReadBytes(4); return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]); }
        static ulong U64(BinaryReader r) => (ulong)U32(r) << 32 | U32(r);

        // ISO base media boxes: moov > mvhd (timescale, duration), moov > trak > tkhd (width, height as 16.16).
        void Walk(BinaryReader r, long start, long end, ref long durationMs)
        {
            var pos = start;
            while (pos + 8 <= end)
            {
                r.BaseStream.Position = pos;
                long size = U32(r);
                var type = new string(r.ReadChars(4));
                var header = 8;
                if (size == 1) { size = (long)U64(r); header = 16; }
                else if (size == 0) size = end - pos;
                if (size < header)
                    return;
                var body = pos + header;
                switch (type)
                {
                    case "moov":
                    case "trak":
                        Walk(r, body, pos + size, ref durationMs);
                        break;
                    case "mvhd":
                        var version = r.ReadByte();
                        r.ReadBytes(3);
                        if (version == 1) { U64(r); U64(r); } else { U32(r); U32(r); }
                        var timescale = U32(r);
                        var duration = version == 1 ? U64(r) : U32(r);
                        if (timescale > 0)
                            durationMs = (long)(duration * 1000 / timescale);
                        break;
                    case "tkhd":
                        var v = r.ReadByte();
                        r.ReadBytes(3);
                        r.BaseStream.Position = body + 4 + (v == 1 ? 32 : 20) + 8 + 2 + 2 + 2 + 2 + 36;
                        var w = U32(r) >> 16;
                        var h = U32(r) >> 16;
                        if (w > 0 && h > 0)
                        {
                            _values[MetadataKey.VideoWidth] = w.ToString();
                            _values[MetadataKey.VideoHeight] = h.ToString();
                            _values[MetadataKey.HasVideo] = "yes";
                        }
                        break;
                }
                pos += size;
            }
        }
    }

    public sealed class MediaFormat : Java.Lang.Object
    {
        public const string KeyMime = "mime";
        public const string KeyWidth = "width";
        public const string KeyHeight = "height";
        public const string KeyBitRate = "bitrate";
        public const string KeyFrameRate = "frame-rate";
        public const string KeyIFrameInterval = "i-frame-interval";
        public const string KeyColorFormat = "color-format";
        public const string KeyChannelCount = "channel-count";
        public const string KeySampleRate = "sample-rate";
        public const string KeyDuration = "durationUs";
        public const string MimetypeVideoAvc = "video/avc";
        public const string MimetypeAudioAac = "audio/mp4a-latm";

        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static MediaFormat CreateVideoFormat(string mime, int width, int height)
        {
            var f = new MediaFormat();
            f.SetString(KeyMime, mime);
            f.SetInteger(KeyWidth, width);
            f.SetInteger(KeyHeight, height);
            return f;
        }

        public static MediaFormat CreateAudioFormat(string mime, int sampleRate, int channelCount)
        {
            var f = new MediaFormat();
            f.SetString(KeyMime, mime);
            f.SetInteger(KeySampleRate, sampleRate);
            f.SetInteger(KeyChannelCount, channelCount);
            return f;
        }

        public void SetInteger(string name, int value) => _values[name] = value;
        public void SetLong(string name, long value) => _values[name] = value;
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetString(string name, string value) => _values[name] = value;
        /// <summary>
        /// Values are converted, so an integer read of a value stored with SetLong or SetFloat
        /// succeeds here. Android's casts would throw ClassCastException.
        /// </summary>
        public int GetInteger(string name) => _values.TryGetValue(name, out var v) ? Convert.ToInt32(v) : throw new Java.Lang.NullPointerException(name);
        public long GetLong(string name) => _values.TryGetValue(name, out var v) ? Convert.ToInt64(v) : throw new Java.Lang.NullPointerException(name);
        public float GetFloat(string name) => _values.TryGetValue(name, out var v) ? Convert.ToSingle(v) : throw new Java.Lang.NullPointerException(name);
        public string GetString(string name) => _values.TryGetValue(name, out var v) ? v as string : null;
        public bool ContainsKey(string name) => _values.ContainsKey(name);
        public override string ToString() => "{" + string.Join(", ", _values.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }

    public enum AudioUsageKind { Unknown = 0, Media = 1, Alarm = 4, Notification = 5, NotificationRingtone = 6 }

    public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        public AudioUsageKind Usage { get; private set; }
        public AudioContentType ContentType { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly AudioAttributes _a = new AudioAttributes();
            public Builder SetUsage(AudioUsageKind usage) { _a.Usage = usage; return this; }
            public Builder SetContentType(AudioContentType contentType) { _a.ContentType = contentType; return this; }
            /// <summary>
            /// Build hands back the one instance the builder holds, so setters called after Build
            /// still change attributes already built. Android makes a new object on each Build.
            /// </summary>
            public AudioAttributes Build() => _a;
        }
    }

    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse(type switch
        {
            RingtoneType.Notification => "content://settings/system/notification_sound",
            RingtoneType.Alarm => "content://settings/system/alarm_alert",
            _ => "content://settings/system/ringtone",
        });
    }

}
