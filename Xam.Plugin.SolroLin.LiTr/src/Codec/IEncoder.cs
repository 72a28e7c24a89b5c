/*
 * Binds a Java encoder type to C# in the same Register pattern as the decoder. It differs from the
 * decoder in four places: Init takes only a MediaFormat, CreateInputSurface returns a Surface,
 * ReleaseOutputFrame has no render flag, and SignalEndOfInputStream is added.
 */
using System;
using Android.Runtime;
using Android.Media;

namespace Xam.Plugin.SolroLin.LiTr.Codec
{
	[Register("com/solrolin/android/litr/codec/Encoder", "", "Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker")]
	public interface IEncoder : IJavaObject
	{
        /// <summary>
        /// The signature is (Landroid/media/MediaFormat;)V, a single MediaFormat. Unlike the
        /// decoder's Init, no Surface is passed in.
        /// </summary>
        [Register("init", "(Landroid/media/MediaFormat;)V", "GetInit_Landroid_media_MediaFormat_Handler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Init(MediaFormat inputFormat);

        bool IsRunning { [Register("isRunning", "()Z", "GetIsRunningHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        String Name { [Register("getName", "()Ljava/lang/String;", "GetGetNameHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        MediaFormat OutputFormat { [Register("getOutputFormat", "()Landroid/media/MediaFormat;", "GetGetOutputFormatHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        /// <summary>
        /// Fully qualified as Android.Views.Surface because this file doesn't import Android.Views.
        /// Java returns it through the signature ()Landroid/view/Surface;.
        /// </summary>
        [Register("createInputSurface", "()Landroid/view/Surface;", "GetCreateInputSurfaceHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        Android.Views.Surface CreateInputSurface();

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();

        [Register("dequeueInputFrame", "(J)I", "GetDequeueInputFrame_JHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        int DequeueInputFrame(long timeoutUs);

        [Register("dequeueOutputFrame", "(J)I", "GetDequeueOutputFrame_JHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        int DequeueOutputFrame(long timeoutUs);

        [Register("getInputFrame", "(I)Lcom/solrolin/android/litr/codec/Frame;", "GetGetInputFrame_IHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        Frame GetInputFrame(int index);

        [Register("getOutputFrame", "(I)Lcom/solrolin/android/litr/codec/Frame;", "GetGetOutputFrame_IHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        Frame GetOutputFrame(int index);

        [Register("queueInputFrame", "(Lcom/solrolin/android/litr/codec/Frame;)V", "GetQueueInputFrame_Lcom_solrolin_android_litr_codec_Frame_Handler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void QueueInputFrame(Frame frame);

        /// <summary>
        /// The signature is (I)V, so only the index crosses to Java. There is no render argument,
        /// unlike the decoder.
        /// </summary>
        [Register("releaseOutputFrame", "(I)V", "GetReleaseOutputFrame_IHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void ReleaseOutputFrame(int index);

        /// <summary>
        /// The signature is ()V: it takes no arguments and returns nothing.
        /// </summary>
        [Register("signalEndOfInputStream", "()V", "GetSignalEndOfInputStreamHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void SignalEndOfInputStream();

        [Register("start", "()V", "GetStartHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Start();

        [Register("stop", "()V", "GetStopHandler:Xam.Plugin.SolroLin.LiTr.Codec.IEncoderInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Stop();
    }
}
