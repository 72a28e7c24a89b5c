/*
 * Exposes the Java interface com/caldetra/screenshot/viewocclusion/SensitiveViewsFinder through
 * five overloads that all share the Java name a. C# overload resolution and each JNI descriptor
 * pick which Java method runs. Two overloads return dedicated result types, while the list-based
 * ones return untyped Java lists.
 */
using System;
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Viewocclusion {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/SensitiveViewsFinder", "", "Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinderInvoker")]
	public interface ISensitiveViewsFinder : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// Takes a View and a Java int (descriptor I) and returns a KeyboardVisibilityCheckResult.
		/// </summary>
		[Register ("a", "(Landroid/view/View;I)Lcom/caldetra/screenshot/viewocclusion/KeyboardVisibilityCheckResult;", "GetA_Landroid_view_View_IHandler:Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinderInvoker, CaldeTra")]
		global::Com.Caldetra.Screenshot.Viewocclusion.KeyboardVisibilityCheckResult A (global::Android.Views.View p0, int p1);
		/// <summary>
		/// This overload and the next differ only in the first parameter. A ViewGroup passed
		/// through a View-typed variable binds here, while a ViewGroup-typed variable binds to the
		/// ViewGroup overload.
		/// </summary>
		[Register ("a", "(Landroid/view/View;Ljava/lang/String;Ljava/util/List;Z)Lcom/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult;", "GetA_Landroid_view_View_Ljava_lang_String_Ljava_util_List_ZHandler:Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinderInvoker, CaldeTra")]
		global::Com.Caldetra.Screenshot.Viewocclusion.SensitiveViewsFinderResult A (global::Android.Views.View p0, string p1, global::System.Collections.IList p2, bool p3);
		/// <summary>
		/// Has the same string, list and boolean parameters as the View overload and returns the
		/// same SensitiveViewsFinderResult type.
		/// </summary>
		[Register ("a", "(Landroid/view/ViewGroup;Ljava/lang/String;Ljava/util/List;Z)Lcom/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult;", "GetA_Landroid_view_ViewGroup_Ljava_lang_String_Ljava_util_List_ZHandler:Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinderInvoker, CaldeTra")]
		global::Com.Caldetra.Screenshot.Viewocclusion.SensitiveViewsFinderResult A (global::Android.Views.ViewGroup p0, string p1, global::System.Collections.IList p2, bool p3);
		/// <summary>
		/// The descriptor returns java.util.ArrayList, but the managed result is a non-generic
		/// IList, so callers must cast the elements themselves.
		/// </summary>
		[Register ("a", "(Lcom/caldetra/screenaction/models/ViewRootData;Ljava/util/List;)Ljava/util/ArrayList;", "GetA_Lcom_caldetra_screenaction_models_ViewRootData_Ljava_util_List_Handler:Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinderInvoker, CaldeTra")]
		global::System.Collections.IList A (global::Com.Caldetra.Screenaction.Models.ViewRootData p0, global::System.Collections.IList p1);
		/// <summary>
		/// The descriptor names java.util.ArrayList for both the argument and the result, while the
		/// managed side only promises IList, so element types are not checked at compile time.
		/// </summary>
		[Register ("a", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;", "GetA_Ljava_util_ArrayList_Handler:Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinderInvoker, CaldeTra")]
		global::System.Collections.IList A (global::System.Collections.IList p0);
	}
}
