/*
 * Declares the C# side of a Java decoder type, so that managed code can call it through JNI. On
 * each member, the Register attribute ties it to a Java method name, its JNI signature, and a
 * handler on the invoker type named in the attribute. Init takes an Android MediaFormat and
 * Surface. The frame calls pass int indices and the bound Frame type back and forth.
 */
using System;
using Android.Runtime;
using Android.Media;
using Android.Views;

namespace Xam.Plugin.SolroLin.LiTr.Codec
{
    /// <summary>
    /// The first argument is the Java class in JNI form, and the empty second argument means no
    /// extra signature. The third argument names the invoker type that the binding runtime uses to
    /// see a Java object through this interface; it is resolved by that string, so renaming the
    /// type breaks the binding.
    /// </summary>
    [Register("com/solrolin/android/litr/codec/Decoder", "", "Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker")]
    public interface IDecoder : IJavaObject
    {
        /// <summary>
        /// The JNI signature takes a MediaFormat and a Surface and returns void. The text after the
        /// colon names the handler getter and the assembly that holds it.
        /// </summary>
        [Register("init", "(Landroid/media/MediaFormat;Landroid/view/Surface;)V", "GetInit_Landroid_media_MediaFormat_Landroid_view_Surface_Handler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Init(MediaFormat inputFormat, Surface surface);

        bool IsRunning { [Register("isRunning", "()Z", "GetIsRunningHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        String Name { [Register("getName", "()Ljava/lang/String;", "GetGetNameHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        MediaFormat OutputFormat { [Register("getOutputFormat", "()Landroid/media/MediaFormat;", "GetGetOutputFormatHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();

        /// <summary>
        /// The signature is (J)I, so the timeout crosses as a Java long and the result returns as a
        /// Java int.
        /// </summary>
        [Register("dequeueInputFrame", "(J)I", "GetDequeueInputFrame_JHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        int DequeueInputFrame(long timeoutUs);

        [Register("dequeueOutputFrame", "(J)I", "GetDequeueOutputFrame_JHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        int DequeueOutputFrame(long timeoutUs);

        /// <summary>
        /// The signature is (I)Lcom/solrolin/android/litr/codec/Frame;, so an int goes in and a
        /// Java Frame comes back, wrapped as the bound Frame.
        /// </summary>
        [Register("getInputFrame", "(I)Lcom/solrolin/android/litr/codec/Frame;", "GetGetInputFrame_IHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        Frame GetInputFrame(int index);

        [Register("getOutputFrame", "(I)Lcom/solrolin/android/litr/codec/Frame;", "GetGetOutputFrame_IHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        Frame GetOutputFrame(int index);

        [Register("queueInputFrame", "(Lcom/solrolin/android/litr/codec/Frame;)V", "GetQueueInputFrame_Lcom_solrolin_android_litr_codec_Frame_Handler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void QueueInputFrame(Frame frame);

        /// <summary>
        /// The signature is (IZ)V, so the System.Boolean render flag is marshalled as a JNI
        /// boolean. The encoder's version of this call takes only the index.
        /// </summary>
        [Register("releaseOutputFrame", "(IZ)V", "GetReleaseOutputFrame_IZHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void ReleaseOutputFrame(int index, Boolean render);

        [Register("start", "()V", "GetStartHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Start();

        [Register("stop", "()V", "GetStopHandler:Xam.Plugin.SolroLin.LiTr.Codec.IDecoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Stop();
    }
}
