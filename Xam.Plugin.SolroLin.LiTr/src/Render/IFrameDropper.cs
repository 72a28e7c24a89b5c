/*
 * Binds a Java frame dropper with one call, ShouldRender, which is bound as a method rather than a
 * property and returns a Java boolean through ()Z.
 */
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Render
{
    [Register("com/solrolin/android/litr/render/FrameDropper", "", "Xam.Plugin.SolroLin.LiTr.Render.IFrameDropperInvoker")]
    public interface IFrameDropper : IJavaObject
    {
        [Register("shouldRender", "()Z", "GetShouldRenderHandler:Xam.Plugin.SolroLin.LiTr.Render.IFrameDropperInvoker, Xam.Plugin.SolroLin.LiTr")]
        bool ShouldRender();
    }
}
