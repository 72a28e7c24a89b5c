// Stand-in for Mono.Android's Android.Media.MediaFormat: a media format's keys and values, kept as
// set, as the video compression builds a target format and the LiTr binding passes it to Java.
// (Written by the bindings helper: no Android.Media.MediaFormat existed in the stand-in yet.)
using Android.Runtime;

namespace Android.Media
{
    [Register("android/media/MediaFormat", DoNotGenerateAcw = true)]
    public sealed partial class MediaFormat : Java.Lang.Object
    {
        public const string KeyMime = "mime";
        public const string KeyWidth = "width";
        public const string KeyHeight = "height";
        public const string KeyBitRate = "bitrate";
        public const string KeyFrameRate = "frame-rate";
        public const string KeyIFrameInterval = "i-frame-interval";

        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public MediaFormat()
        {
        }

        public static MediaFormat CreateVideoFormat(string mime, int width, int height)
        {
            var format = new MediaFormat();
            format.SetString(KeyMime, mime);
            format.SetInteger(KeyWidth, width);
            format.SetInteger(KeyHeight, height);
            return format;
        }

        public bool ContainsKey(string name) => values.ContainsKey(name);

        public void SetInteger(string name, int value) => values[name] = value;

        public void SetString(string name, string value) => values[name] = value;

        /// <summary>Throws, as Java does, when the key is missing or holds no integer.</summary>
        public int GetInteger(string name) =>
            values.TryGetValue(name, out var value) && value is int i ? i : throw new Java.Lang.NullPointerException(name);

        public string GetString(string name) => values.TryGetValue(name, out var value) ? value as string : null;

        public override string ToString() => "{" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}";
    }
}
