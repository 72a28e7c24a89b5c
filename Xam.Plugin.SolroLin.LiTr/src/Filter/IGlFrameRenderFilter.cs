/*
 * Extends the GL filter binding with one more Java call, InitInputFrameTexture, whose signature
 * (I[F)V takes an int and a float array; an implementer must also supply every IGlFilter member.
 */
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Filter
{
	[Register("com/solrolin/android/litr/filter/GlFrameRenderFilter", "", "Xam.Plugin.SolroLin.LiTr.Filter.IGlFrameRenderFilterInvoker")]
	public interface IGlFrameRenderFilter : IGlFilter, IJavaObject
	{
        [Register("initInputFrameTexture", "(I[F)V", "GetInitInputFrameTexture_IarrayFHandler:Xam.Plugin.SolroLin.LiTr.Filter.IGlFrameRenderFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void InitInputFrameTexture(int p0, float[] p1);
    }
}
