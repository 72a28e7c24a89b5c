/*
 * Managed peer for the Java occlusion that hides every text field on a screen. It binds no members
 * beyond the peer plumbing and, unlike the other model classes, is not sealed.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.Model {
	/// <summary>
	/// The occlusion that hides every text field on a screen.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/model/CaldeTraOccludeAllTextFields", DoNotGenerateAcw=true)]
	public class CaldeTraOccludeAllTextFields : global::Java.Lang.Object {
		/// <summary>
		/// Static table tying the JNI class name to this managed type; both threshold properties
		/// below read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/model/CaldeTraOccludeAllTextFields", typeof (CaldeTraOccludeAllTextFields));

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

		/// <summary>
		/// Because the class is not sealed, a managed subclass reports its own type, which differs
		/// from ThresholdType; that difference is how the runtime knows to route calls to overrides
		/// instead of straight to Java.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Internal, so even a subclass in another assembly cannot chain to this constructor;
		/// instances come only from wrapping Java references.
		/// </summary>
		internal CaldeTraOccludeAllTextFields (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
