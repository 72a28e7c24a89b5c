/*
 * Binds an abstract Java base exception to managed code. The abstract class wraps a Java exception
 * handle and forwards its constructor, setJobId and toString to Java by JNI signature. For
 * setJobId and toString, a cached delegate and an n_ callback let calls made from Java reach the
 * managed virtual method, including subclass overrides. The internal invoker class is a concrete
 * type registered under the same Java class, so a Java object of this abstract type can still be
 * wrapped.
 */
#pragma warning disable 1591, 0612, 0618, 0672, 0665

using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Exception
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTransformationException']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/MediaTransformationException", DoNotGenerateAcw=true)]
	public abstract class MediaTransformationException : global::Java.Lang.Exception {

		/// <summary>
		/// Lookup table for the base Java class; MediaTargetException and the invoker keep their
		/// own tables, so this one serves calls made at this type's level.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/MediaTransformationException", typeof (MediaTransformationException));

		internal static new IntPtr class_ref {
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
		/// Subclass constructors chain here with IntPtr.Zero and DoNotTransfer, so the subclass,
		/// not this base, creates the Java object.
		/// </summary>
		protected MediaTransformationException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTransformationException']/constructor[@name='MediaTransformationException' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/Throwable;)V", "")]
		public unsafe MediaTransformationException (global::Java.Lang.Throwable cause)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Already bound to a Java object; no second instance is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null cause is passed as a null Java reference.
				__args [0] = new JniArgumentValue ((cause == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cause).Handle);
				// GetType() makes the runtime create the Java object for the actual managed type
				// when a subclass calls this constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/Throwable;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/Throwable;)V", this, __args);
			} finally {
				// Keeps cause reachable until the JNI call using its raw handle has returned.
				GC.KeepAlive (cause);
			}
		}

		static Delegate cb_setJobId_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in SetJobId's Register attribute, building the callback delegate once
		/// and caching it.
		/// </summary>
		static Delegate GetSetJobId_Ljava_lang_String_Handler ()
		{
			if (cb_setJobId_Ljava_lang_String_ == null)
				cb_setJobId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetJobId_Ljava_lang_String_);
			return cb_setJobId_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for setJobId: it turns the Java string into a managed string
		/// without freeing the caller's reference, with null staying null, and then calls the
		/// virtual SetJobId.
		/// </summary>
		static void n_SetJobId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_jobId)
		{
			global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? jobId = JNIEnv.GetString (native_jobId, JniHandleOwnership.DoNotTransfer);
			__this.SetJobId (jobId);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTransformationException']/method[@name='setJobId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setJobId", "(Ljava/lang/String;)V", "GetSetJobId_Ljava_lang_String_Handler")]
		public virtual unsafe void SetJobId (string? jobId)
		{
			const string __id = "setJobId.(Ljava/lang/String;)V";
			// jobId may be null; the Java string reference is deleted in finally after the virtual
			// call returns or throws.
			var native_jobId = JNIEnv.NewString (jobId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_jobId);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_jobId);
			}
		}

		static Delegate cb_toString;
#pragma warning disable 0169
		static Delegate GetToStringHandler ()
		{
			if (cb_toString == null)
				cb_toString = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_ToString);
			return cb_toString;
		}

		/// <summary>
		/// Converts the managed ToString result into a new Java string, so Java sees a managed
		/// override's text.
		/// </summary>
		static IntPtr n_ToString (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.ToString ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTransformationException']/method[@name='toString' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toString", "()Ljava/lang/String;", "GetToStringHandler")]
		public override unsafe string ToString ()
		{
			const string __id = "toString.()Ljava/lang/String;";
			try {
				// This override replaces the managed ToString, so logging the exception in .NET
				// shows the text from Java's toString.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

	}

	/// <summary>
	/// Concrete subclass registered under the same Java class name, so the runtime can wrap a Java
	/// object of this abstract type when no more specific managed type is known; it adds only its
	/// own lookup table.
	/// </summary>
	[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/MediaTransformationException", DoNotGenerateAcw=true)]
	internal class MediaTransformationExceptionInvoker : global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException {

		public MediaTransformationExceptionInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Keyed to the invoker type, so ManagedPeerType, and thus ThresholdType, report
		/// MediaTransformationExceptionInvoker.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/MediaTransformationException", typeof (MediaTransformationExceptionInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

	}
}
