/*
 * Binds a Java single-frame renderer whose one call, RenderFrame, takes a Bitmap and a long and
 * returns a Bitmap, as its JNI signature shows.
 */
using Android.Runtime;
using Android.Graphics;

namespace Xam.Plugin.SolroLin.LiTr.Render
{
    [Register("com/solrolin/android/litr/render/SingleFrameRenderer", "", "Xam.Plugin.SolroLin.LiTr.Render.ISingleFrameRendererInvoker")]
    public interface ISingleFrameRenderer : IJavaObject
    {
        [Register("renderFrame", "(Landroid/graphics/Bitmap;J)Landroid/graphics/Bitmap;", "GetRenderFrame_Landroid_graphics_Bitmap_JHandler:Xam.Plugin.SolroLin.LiTr.Render.ISingleFrameRendererInvoker, Xam.Plugin.SolroLin.LiTr")]
        Bitmap RenderFrame(Bitmap input, long presentationTimeNs);
    }
}
