/*
 * Exposes the Java interface com/caldetra/screenshot/viewocclusion/ViewHierarchyChecker with one
 * member that takes two Views.
 */
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Viewocclusion {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/ViewHierarchyChecker", "", "Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyCheckerInvoker")]
	public interface IViewHierarchyChecker : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// The descriptor (Landroid/view/View;Landroid/view/View;)Z returns a Java boolean,
		/// marshalled to a C# bool.
		/// </summary>
		[Register ("a", "(Landroid/view/View;Landroid/view/View;)Z", "GetA_Landroid_view_View_Landroid_view_View_Handler:Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyCheckerInvoker, CaldeTra")]
		bool A (global::Android.Views.View p0, global::Android.Views.View p1);
	}
}
