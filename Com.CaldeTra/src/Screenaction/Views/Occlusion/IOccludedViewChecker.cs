using System;
using Android.Runtime;

namespace Com.Caldetra.Screenaction.Views.Occlusion {
	/// <summary>
	/// Decides whether a view is to be hidden, and is told the views to hide. Both Java methods are
	/// named "a"; only the JNI signature tells them apart.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenaction/views/occlusion/OccludedViewChecker", "", "Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewCheckerInvoker")]
	public interface IOccludedViewChecker : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		[Register ("a", "(Landroid/view/View;)Z", "GetA_Landroid_view_View_Handler:Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewCheckerInvoker, CaldeTra")]
		bool A (global::Android.Views.View? p0);
		[Register ("a", "(Ljava/util/List;)V", "GetA_Ljava_util_List_Handler:Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewCheckerInvoker, CaldeTra")]
		void A (global::System.Collections.Generic.IList<global::Com.Caldetra.Screenaction.Models.CaldeTraOccludeView?>? p0);
	}
}
