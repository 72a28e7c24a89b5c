/*
 * Managed peer for the Java class that records where and how the screen was touched; none of its
 * fields or methods are bound, so managed code only passes instances along.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenaction.Models {
	/// <summary>
	/// Where and how the user touched the screen.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenaction/models/GestureData", DoNotGenerateAcw=true)]
	public sealed class GestureData : global::Java.Lang.Object {
		/// <summary>
		/// Static and shared by every instance, so class lookups and method caching happen once per
		/// type rather than once per object.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenaction/models/GestureData", typeof (GestureData));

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
		/// ThresholdType and ThresholdClass both name this class, so the runtime treats an instance
		/// as the bound Java class itself when it chooses how to dispatch calls.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Not callable from outside the binding assembly; a GestureData is only wrapped around a
		/// reference that comes from Java.
		/// </summary>
		internal GestureData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
