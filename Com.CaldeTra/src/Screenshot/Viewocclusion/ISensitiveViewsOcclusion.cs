/*
 * Exposes the Java interface com/caldetra/screenshot/viewocclusion/SensitiveViewsOcclusion with
 * one void member that takes a Canvas and a list.
 */
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Viewocclusion {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/SensitiveViewsOcclusion", "", "Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusionInvoker")]
	public interface ISensitiveViewsOcclusion : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// The list is a raw java.util.List bound as a non-generic IList, so nothing on the managed
		/// side fixes its element type.
		/// </summary>
		[Register ("a", "(Landroid/graphics/Canvas;Ljava/util/List;)V", "GetA_Landroid_graphics_Canvas_Ljava_util_List_Handler:Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusionInvoker, CaldeTra")]
		void A (global::Android.Graphics.Canvas p0, global::System.Collections.IList p1);
	}
}
