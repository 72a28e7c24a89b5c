/*
 * Binds a Java listener with two callbacks, one that takes an Android Bitmap and one that takes
 * nothing. A class implementing it is the listener type that IFrameExtractBehavior.Extract
 * accepts.
 */
using Android.Runtime;
using Android.Graphics;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors
{
    [Register("com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener", "", "Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListenerInvoker")]
    public interface IFrameExtractBehaviorFrameListener : IJavaObject
    {
        [Register("onFrameExtracted", "(Landroid/graphics/Bitmap;)V", "GetOnFrameExtracted_Landroid_graphics_Bitmap_Handler:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnFrameExtracted(Bitmap bitmap);

        /// <summary>
        /// The signature is ()V, so this callback carries no detail about which frame it concerns.
        /// </summary>
        [Register("onFrameFailed", "()V", "GetOnFrameFailedHandler:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnFrameFailed();
    }
}
