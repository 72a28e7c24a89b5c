/*
 * Exposes the Java interface com/caldetra/screenshot/viewocclusion/WebViewOcclusion with one void
 * member. It takes the CaldeTraOccludeAllTextFields type that
 * IOcclusionRepository.GetOccludeAllTextFields returns.
 */
using System;
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Viewocclusion {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/WebViewOcclusion", "", "Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusionInvoker")]
	public interface IWebViewOcclusion : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// The first argument is a java.lang.ref.WeakReference, so its referent can be cleared by
		/// the Java garbage collector before the Java side reads it.
		/// </summary>
		[Register ("a", "(Ljava/lang/ref/WeakReference;Lcom/caldetra/screenshot/model/CaldeTraOccludeAllTextFields;)V", "GetA_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_Handler:Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusionInvoker, CaldeTra")]
		void A (global::Java.Lang.Ref.WeakReference p0, global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields p1);
	}
}
