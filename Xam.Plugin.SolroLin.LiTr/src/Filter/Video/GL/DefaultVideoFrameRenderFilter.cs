/*
 * Exposes a Java video filter class to .NET as a subclass of VideoFrameRenderFilter, and adds two
 * public constructors that create the Java object through JNI: one with no arguments and one that
 * takes a Transform. The static _members object, keyed by the Java class path, supplies the class
 * handle, the managed type used for dispatch and the constructor calls. All rendering methods are
 * inherited.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL
{
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/DefaultVideoFrameRenderFilter", DoNotGenerateAcw=true)]
	public class DefaultVideoFrameRenderFilter : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter {


		/// <summary>
		/// Returns the JNI class handle for this Java type; `new` hides the base class member, so
		/// this type reports its own Java class rather than the parent's.
		/// </summary>
		internal new static IntPtr class_ref {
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
		/// The runtime uses this constructor to wrap a Java object that already exists; transfer
		/// says whether this wrapper takes over the given JNI reference.
		/// </summary>
		protected DefaultVideoFrameRenderFilter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/DefaultVideoFrameRenderFilter", typeof (DefaultVideoFrameRenderFilter));

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe DefaultVideoFrameRenderFilter ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already attached, so a second one must not
			// be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				global::Java.Interop.JniObjectReference o;
				// GetType() is passed so that a managed subclass is created as its own Java type.
				// SetHandle takes over the local reference before FinishCreateInstance runs the
				// Java constructor with the same "()V" signature.
				o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		[global::Android.Runtime.Register (".ctor", "(Lcom/solrolin/android/litr/filter/Transform;)V", "")]
		public unsafe DefaultVideoFrameRenderFilter (global::Xam.Plugin.SolroLin.LiTr.Filter.Transform transform)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null transform reaches Java as a null reference (IntPtr.Zero).
				__args [0] = new JniArgumentValue ((transform == null) ? IntPtr.Zero : ((global::Java.Lang.Object) transform).Handle);
				global::Java.Interop.JniObjectReference o;
				o = _members.InstanceMethods.StartCreateInstance ("(Lcom/solrolin/android/litr/filter/Transform;)V", GetType (), __args);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/solrolin/android/litr/filter/Transform;)V", this, __args);
			} finally {
				// Keeps transform reachable until the Java constructor has returned, so the handle
				// passed in __args stays valid for the whole call.
				GC.KeepAlive (transform);
			}
		}

	}
}
