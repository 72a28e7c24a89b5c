/*
 * Exposes the Java interface com/caldetra/screenshot/screenshotTaker/BlackScreenDrawer to managed
 * code with a single void member that takes an Android Bitmap.
 */
using Android.Runtime;

namespace Com.Caldetra.Screenshot.ScreenshotTaker {
	[global::Android.Runtime.Register ("com/caldetra/screenshot/screenshotTaker/BlackScreenDrawer", "", "Com.Caldetra.Screenshot.ScreenshotTaker.IBlackScreenDrawerInvoker")]
	public interface IBlackScreenDrawer : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// The first Register argument must stay the Java name a; renaming the managed A does not
		/// rename the Java method.
		/// </summary>
		[Register ("a", "(Landroid/graphics/Bitmap;)V", "GetA_Landroid_graphics_Bitmap_Handler:Com.Caldetra.Screenshot.ScreenshotTaker.IBlackScreenDrawerInvoker, CaldeTra")]
		void A (global::Android.Graphics.Bitmap p0);
	}
}
