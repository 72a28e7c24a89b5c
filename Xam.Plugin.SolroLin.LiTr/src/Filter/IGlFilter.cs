/*
 * Binds a Java GL filter with four calls, Init, SetVpMatrix, Apply and Release, each reached
 * through its Register name, JNI signature and invoker handler.
 */
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Filter
{
	[Register("com/solrolin/android/litr/filter/GlFilter", "", "Xam.Plugin.SolroLin.LiTr.Filter.IGlFilterInvoker")]
	public interface IGlFilter : IJavaObject
	{
        [Register("init", "()V", "GetInitHandler:Xam.Plugin.SolroLin.LiTr.Filter.IGlFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Init();

        /// <summary>
        /// The signature is ([FI)V, so a float array and then an int cross to Java. The handler
        /// name spells the array as arrayF.
        /// </summary>
        [Register("setVpMatrix", "([FI)V", "GetSetVpMatrix_arrayFIHandler:Xam.Plugin.SolroLin.LiTr.Filter.IGlFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void SetVpMatrix(float[] p0, int p1);

        /// <summary>
        /// The signature is (J)V: a single long, with nothing returned.
        /// </summary>
        [Register("apply", "(J)V", "GetApply_JHandler:Xam.Plugin.SolroLin.LiTr.Filter.IGlFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Apply(long p0);

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.Filter.IGlFilterInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();
    }
}
