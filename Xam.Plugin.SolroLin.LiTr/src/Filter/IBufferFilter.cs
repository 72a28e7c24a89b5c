/*
 * Binds a Java buffer filter with three calls: Init with a MediaFormat, Apply on a Frame from the
 * codec namespace, and Release. Each is tied to its Java name and JNI signature through Register.
 */
using Android.Runtime;
using Android.Media;
using Xam.Plugin.SolroLin.LiTr.Codec;

namespace Xam.Plugin.SolroLin.LiTr.Filter
{
	[Register("com/solrolin/android/litr/filter/BufferFilter", "", "Xam.Plugin.SolroLin.LiTr.Filter.IBufferFilterInvoker")]
	public interface IBufferFilter : IJavaObject
	{
        [Register("init", "(Landroid/media/MediaFormat;)V", "GetInit_Landroid_media_MediaFormat_Handler:Xam.Plugin.SolroLin.LiTr.Filter.IBufferFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Init(MediaFormat mediaFormat);

        /// <summary>
        /// The JNI signature names the Java Frame class, so the argument must be the binding's
        /// Frame wrapper.
        /// </summary>
        [Register("apply", "(Lcom/solrolin/android/litr/codec/Frame;)V", "GetApply_Lcom_solrolin_android_litr_codec_Frame_Handler:Xam.Plugin.SolroLin.LiTr.Filter.IBufferFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Apply(Frame frame);

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.Filter.IBufferFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();
    }
}
