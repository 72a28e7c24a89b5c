/*
 * Binds a Java audio processor with two calls: ProcessFrame, which takes a source Frame and a
 * target Frame, and Release.
 */
using Android.Runtime;
using Xam.Plugin.SolroLin.LiTr.Codec;

namespace Xam.Plugin.SolroLin.LiTr.Render
{
    [Register("com/solrolin/android/litr/render/AudioProcessor", "", "Xam.Plugin.SolroLin.LiTr.Render.IAudioProcessorInvoker")]
    public interface IAudioProcessor : IJavaObject
    {
        /// <summary>
        /// Both arguments are the same Java Frame type, passed source first and then target, and
        /// nothing is returned, so swapping them still compiles.
        /// </summary>
        [Register("processFrame", "(Lcom/solrolin/android/litr/codec/Frame;Lcom/solrolin/android/litr/codec/Frame;)V", "GetProcessFrame_Lcom_solrolin_android_litr_codec_Frame_Lcom_solrolin_android_litr_codec_Frame_Handler:Xam.Plugin.SolroLin.LiTr.Render.IAudioProcessorInvoker, Xam.Plugin.SolroLin.LiTr")]
        void ProcessFrame(Frame sourceFrame, Frame targetFrame);

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.Render.IAudioProcessorInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();
    }
}
