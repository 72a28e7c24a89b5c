/*
 * Managed peer for the Java class that marks a view to be hidden in recorded screens. It binds no
 * members of its own, so managed code can only hold instances and pass them back to Java.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenaction.Models {
	/// <summary>
	/// A view that is to be hidden in recorded screens.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenaction/models/CaldeTraOccludeView", DoNotGenerateAcw=true)]
	public sealed class CaldeTraOccludeView : global::Java.Lang.Object {
		/// <summary>
		/// One member table for the whole type, keyed by the JNI class name; class_ref and the
		/// overrides below all take their class handle and managed type from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenaction/models/CaldeTraOccludeView", typeof (CaldeTraOccludeView));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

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
		/// Internal, so instances come only from the runtime wrapping an existing Java object;
		/// transfer says whether this peer takes over the JNI reference it is handed or leaves it
		/// with the caller.
		/// </summary>
		internal CaldeTraOccludeView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
