/*
 * Binds a Java frame extraction behavior. Extract gives it parameters and a frame listener and
 * returns a Java boolean, and Release takes no arguments.
 */
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors
{
    [Register("com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehavior", "", "Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorInvoker")]
    public interface IFrameExtractBehavior : IJavaObject
    {
        [Register("extract", "(Lcom/solrolin/android/litr/frameextract/FrameExtractParameters;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener;)Z", "GetExtract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_Handler:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorInvoker, Xam.Plugin.SolroLin.LiTr")]
        bool Extract(FrameExtractParameters @params, IFrameExtractBehaviorFrameListener listener);

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();
    }
}
