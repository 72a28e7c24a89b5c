/*
 * Exposes the Java interface com/caldetra/screenshot/screenshotTaker/LargestViewRootFilter with
 * one void member over a list of ViewRootData.
 */
using Android.Runtime;

namespace Com.Caldetra.Screenshot.ScreenshotTaker {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/screenshotTaker/LargestViewRootFilter", "", "Com.Caldetra.Screenshot.ScreenshotTaker.ILargestViewRootFilterInvoker")]
	public interface ILargestViewRootFilter : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// Java generics are erased, so the descriptor names only java.util.List; the ViewRootData
		/// element type exists only in the managed signature.
		/// </summary>
		[Register ("a", "(Ljava/util/List;)V", "GetA_Ljava_util_List_Handler:Com.Caldetra.Screenshot.ScreenshotTaker.ILargestViewRootFilterInvoker, CaldeTra")]
		void A (global::System.Collections.Generic.IList<global::Com.Caldetra.Screenaction.Models.ViewRootData> p0);
	}
}
