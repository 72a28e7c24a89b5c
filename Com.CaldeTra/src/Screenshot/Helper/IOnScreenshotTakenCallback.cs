using System;
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Helper {
	/// <summary>
	/// The callback through which a ScreenshotTaker hands back the screenshot it took.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/helper/OnScreenshotTakenCallback", "", "Com.Caldetra.Screenshot.Helper.IOnScreenshotTakenCallbackInvoker")]
	public interface IOnScreenshotTakenCallback : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
	}
}
