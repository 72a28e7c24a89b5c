/*
 * Exposes the Java interface com/caldetra/screenshot/surface/PixelCopySurfaceViewDrawer with one
 * member that takes a SurfaceView, a Canvas and a Kotlin function object.
 */
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Surface {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/surface/PixelCopySurfaceViewDrawer", "", "Com.Caldetra.Screenshot.Surface.IPixelCopySurfaceViewDrawerInvoker")]
	public interface IPixelCopySurfaceViewDrawer : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// The third parameter is a Kotlin Function1, a one-argument function, passed through its
		/// managed IFunction1 binding; the method returns void.
		/// </summary>
		[Register ("a", "(Landroid/view/SurfaceView;Landroid/graphics/Canvas;Lkotlin/jvm/functions/Function1;)V", "GetA_Landroid_view_SurfaceView_Landroid_graphics_Canvas_Lkotlin_jvm_functions_Function1_Handler:Com.Caldetra.Screenshot.Surface.IPixelCopySurfaceViewDrawerInvoker, CaldeTra")]
		void A (global::Android.Views.SurfaceView p0, global::Android.Graphics.Canvas p1, global::Kotlin.Jvm.Functions.IFunction1 p2);
	}
}
