/*
 * Exposes the Java interface com/caldetra/screenshot/screenshotTaker/ScreenshotTaker through two
 * overloads that share the Java name a. Each overload's JNI descriptor routes it to its own Java
 * method and invoker handler.
 */
using Android.Runtime;

namespace Com.Caldetra.Screenshot.ScreenshotTaker {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/screenshotTaker/ScreenshotTaker", "", "Com.Caldetra.Screenshot.ScreenshotTaker.IScreenshotTakerInvoker")]
	public interface IScreenshotTaker : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// This overload takes nothing and returns a Java boolean (descriptor ()Z).
		/// </summary>
		[Register ("a", "()Z", "GetAHandler:Com.Caldetra.Screenshot.ScreenshotTaker.IScreenshotTakerInvoker, CaldeTra")]
		bool A ();
		/// <summary>
		/// Takes a ScreenshotTakerConfig class instance and a callback bound as the managed
		/// IOnScreenshotTakenCallback interface, and returns void.
		/// </summary>
		[Register ("a", "(Lcom/caldetra/screenshot/screenshotTaker/ScreenshotTakerConfig;Lcom/caldetra/screenshot/helper/OnScreenshotTakenCallback;)V", "GetA_Lcom_caldetra_screenshot_screenshotTaker_ScreenshotTakerConfig_Lcom_caldetra_screenshot_helper_OnScreenshotTakenCallback_Handler:Com.Caldetra.Screenshot.ScreenshotTaker.IScreenshotTakerInvoker, CaldeTra")]
		void A (global::Com.Caldetra.Screenshot.ScreenshotTaker.ScreenshotTakerConfig p0, global::Com.Caldetra.Screenshot.Helper.IOnScreenshotTakenCallback p1);
	}
}
