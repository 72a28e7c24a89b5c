/*
 * Managed peer for the Java class that bundles what one screenshot is taken with: the activity,
 * its view roots and the occlusions to draw. No fields are bound, so managed code can only pass a
 * config through as a Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.ScreenshotTaker {
	/// <summary>
	/// What one screenshot is taken with: the activity, its view roots and the occlusions to draw.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/screenshotTaker/ScreenshotTakerConfig", DoNotGenerateAcw=true)]
	public sealed class ScreenshotTakerConfig : global::Java.Lang.Object {
		/// <summary>
		/// One member table for the type, keyed by the JNI class name, including the lower-case
		/// package segment the Java side uses.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/screenshotTaker/ScreenshotTakerConfig", typeof (ScreenshotTakerConfig));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Exposed to the base class so instance calls find this class's members; hidden from the
		/// debugger and editor because it is plumbing.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Same JNI class handle as class_ref; the runtime uses it as the boundary between bound
		/// Java code and managed overrides.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing reference; ownership of that reference follows the transfer value.
		/// </summary>
		internal ScreenshotTakerConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
