// Stand-in for Mono.Android's Android.Media.MediaCodec as the LiTr binding names it: only its
// BufferInfo, the per-sample size and timing a media target is given.
// (Written by the bindings helper: no Android.Media.MediaCodec existed in the stand-in yet.)
using Android.Runtime;

namespace Android.Media
{
    [Register("android/media/MediaCodec", DoNotGenerateAcw = true)]
    public sealed partial class MediaCodec : Java.Lang.Object
    {
        MediaCodec()
        {
        }

        [Register("android/media/MediaCodec$BufferInfo", DoNotGenerateAcw = true)]
        public sealed partial class BufferInfo : Java.Lang.Object
        {
        }
    }
}
