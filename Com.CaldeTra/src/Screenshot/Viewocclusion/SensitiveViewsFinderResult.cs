/*
 * Managed peer for the Java class holding the sensitive views that a search of a view hierarchy
 * found. Its contents are not bound, so a result can be handed between Java calls but not read in
 * managed code.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.Viewocclusion {
	/// <summary>
	/// The sensitive views that a search of a view hierarchy found.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult", DoNotGenerateAcw=true)]
	public sealed class SensitiveViewsFinderResult : global::Java.Lang.Object {
		/// <summary>
		/// Created once per type; every instance, class_ref and the threshold properties share it,
		/// so the Java class is resolved through one table.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult", typeof (SensitiveViewsFinderResult));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning the static table here lets the base Java.Lang.Object resolve instance calls
		/// against this class's JNI handle.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType both name this class, and since it is sealed no managed
		/// subclass can change where calls stop.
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
		/// Internal, so a result is only ever wrapped around a reference produced on the Java side.
		/// </summary>
		internal SensitiveViewsFinderResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
