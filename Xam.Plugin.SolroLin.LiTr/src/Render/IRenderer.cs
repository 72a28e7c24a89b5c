/*
 * Binds a Java renderer. Init takes a Surface and two MediaFormats, OnMediaFormatChanged takes two
 * MediaFormats, and RenderFrame takes a Frame and a long. Two read-only properties expose
 * HasFilters and an input Surface.
 */
using Android.Runtime;
using Android.Media;
using Android.Views;

namespace Xam.Plugin.SolroLin.LiTr.Render
{
	[Register("com/solrolin/android/litr/render/Renderer", "", "Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker")]
	public interface IRenderer : IJavaObject
	{
        /// <summary>
        /// Both MediaFormat arguments have the same type, so passing them in swapped order compiles
        /// but changes what Java receives.
        /// </summary>
        [Register("init", "(Landroid/view/Surface;Landroid/media/MediaFormat;Landroid/media/MediaFormat;)V", "GetInit_Landroid_view_Surface_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Handler:Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Init(Surface p0, MediaFormat p1, MediaFormat p2);

        /// <summary>
        /// The getter maps to the Java method hasFilters with signature ()Z, not to a getX name, as
        /// the Register string shows.
        /// </summary>
        bool HasFilters { [Register("hasFilters", "()Z", "GetHasFiltersHandler:Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        Surface InputSurface { [Register("getInputSurface", "()Landroid/view/Surface;", "GetGetInputSurfaceHandler:Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        [Register("onMediaFormatChanged", "(Landroid/media/MediaFormat;Landroid/media/MediaFormat;)V", "GetOnMediaFormatChanged_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Handler:Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnMediaFormatChanged(MediaFormat p0, MediaFormat p1);

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();

        /// <summary>
        /// Codec.Frame resolves through the enclosing Xam.Plugin.SolroLin.LiTr namespace, because
        /// this file doesn't import the Codec namespace.
        /// </summary>
        [Register("renderFrame", "(Lcom/solrolin/android/litr/codec/Frame;J)V", "GetRenderFrame_Lcom_solrolin_android_litr_codec_Frame_JHandler:Xam.Plugin.SolroLin.LiTr.Render.IRendererInvoker, Xam.Plugin.SolroLin.LiTr")]
        void RenderFrame(Codec.Frame p0, long p1);
    }
}
