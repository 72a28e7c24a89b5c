/*
 * Exposes a Java exception and its nested Java enum to managed code through JNI. Each managed
 * object wraps a Java object handle, and every constructor, method call or field read is forwarded
 * to Java by its name and JNI signature string. The constructors create the Java object with
 * StartCreateInstance, attach the returned handle and then call FinishCreateInstance. GetError and
 * the enum members fetch Java objects and wrap them as managed Error values. Each of the two
 * classes has one static _members table, shared by all of its members, that caches the class,
 * method and field lookups.
 */
#pragma warning disable 1591, 0612, 0618, 0672, 0665

using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Exception
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/MediaTargetException", DoNotGenerateAcw=true)]
	public class MediaTargetException : global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException {

		/// <summary>
		/// Per-type JNI lookup table keyed by the Java class name; every member below resolves its
		/// class, method ID or field ID through it, so this string must match the Java class
		/// exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/MediaTargetException", typeof (MediaTargetException));

		/// <summary>
		/// `new` hides the base exception's class_ref, so code asking this type gets the handle of
		/// MediaTargetException's Java class, not its parent's.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Overridden so inherited Java.Lang.Object machinery uses this class's lookup table
		/// instead of the base exception's.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType identify this level of the type hierarchy (Java class
		/// and managed type) to the runtime's member-invocation machinery.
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
		/// Used when wrapping an already existing Java object: the handle is adopted or copied
		/// according to transfer, and no Java constructor runs.
		/// </summary>
		protected MediaTargetException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException']/constructor[@name='MediaTargetException' and count(parameter)=4 and parameter[1][@type='com.solrolin.android.litr.exception.MediaTargetException.Error'] and parameter[2][@type='android.net.Uri'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.Throwable']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/solrolin/android/litr/exception/MediaTargetException$Error;Landroid/net/Uri;ILjava/lang/Throwable;)V", "")]
		public unsafe MediaTargetException (global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error error, global::Android.Net.Uri outputFileUri, int outputFormat, global::Java.Lang.Throwable cause)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means this object is already bound to a Java object, so the
			// constructor returns without creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Four argument slots on the stack, in the order of the JNI signature (Error, Uri,
				// int, Throwable); a null managed reference is passed as a null JNI handle,
				// IntPtr.Zero.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((error == null) ? IntPtr.Zero : ((global::Java.Lang.Object) error).Handle);
				__args [1] = new JniArgumentValue ((outputFileUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) outputFileUri).Handle);
				__args [2] = new JniArgumentValue (outputFormat);
				__args [3] = new JniArgumentValue ((cause == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cause).Handle);
				// StartCreateInstance obtains the Java object for the runtime type GetType(),
				// which may be a managed subclass. SetHandle adopts the returned local reference
				// before FinishCreateInstance completes construction with the same arguments, so
				// this managed object is already the peer by then.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/solrolin/android/litr/exception/MediaTargetException$Error;Landroid/net/Uri;ILjava/lang/Throwable;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/solrolin/android/litr/exception/MediaTargetException$Error;Landroid/net/Uri;ILjava/lang/Throwable;)V", this, __args);
			} finally {
				// Only raw handles were passed to JNI, so these calls keep the managed wrappers
				// reachable until the Java call has returned, and a collection cannot finalize
				// them mid-call.
				GC.KeepAlive (error);
				GC.KeepAlive (outputFileUri);
				GC.KeepAlive (cause);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException']/constructor[@name='MediaTargetException' and count(parameter)=4 and parameter[1][@type='com.solrolin.android.litr.exception.MediaTargetException.Error'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.Throwable']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/solrolin/android/litr/exception/MediaTargetException$Error;Ljava/lang/String;ILjava/lang/Throwable;)V", "")]
		public unsafe MediaTargetException (global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error error, string outputFilePath, int outputFormat, global::Java.Lang.Throwable cause)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// The path becomes a Java string held as a JNI local reference; the finally block
			// deletes it whether construction succeeds or throws.
			var native_outputFilePath = JNIEnv.NewString (outputFilePath);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((error == null) ? IntPtr.Zero : ((global::Java.Lang.Object) error).Handle);
				// Unlike the Uri overload, slot 1 holds the temporary Java string created above
				// rather than a managed object's handle.
				__args [1] = new JniArgumentValue (native_outputFilePath);
				__args [2] = new JniArgumentValue (outputFormat);
				__args [3] = new JniArgumentValue ((cause == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cause).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/solrolin/android/litr/exception/MediaTargetException$Error;Ljava/lang/String;ILjava/lang/Throwable;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/solrolin/android/litr/exception/MediaTargetException$Error;Ljava/lang/String;ILjava/lang/Throwable;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_outputFilePath);
			// Only error and cause are kept alive; the path travels as the separate Java string
			// deleted just above.
			GC.KeepAlive (error);
			GC.KeepAlive (cause);
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed getError callback, created on first request and
		/// reused after that.
		/// </summary>
		static Delegate cb_getError;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in GetError's Register attribute; the runtime calls it to get the
		/// native callback that binds Java's getError to the managed method.
		/// </summary>
		static Delegate GetGetErrorHandler ()
		{
			if (cb_getError == null)
				cb_getError = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetError);
			return cb_getError;
		}

		/// <summary>
		/// Runs when Java calls getError on an object with a managed peer. It finds the managed
		/// wrapper for native__this without taking ownership of that reference, calls the virtual
		/// GetError (so a managed override applies), and returns the result as a new local JNI
		/// handle.
		/// </summary>
		static IntPtr n_GetError (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.GetError ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException']/method[@name='getError' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getError", "()Lcom/solrolin/android/litr/exception/MediaTargetException$Error;", "GetGetErrorHandler")]
		public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error GetError ()
		{
			// Method name plus JNI signature, the key under which _members caches the method ID.
			const string __id = "getError.()Lcom/solrolin/android/litr/exception/MediaTargetException$Error;";
			try {
				// A virtual JNI call, so a Java-side override of getError is honoured.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to GetObject, which takes it
				// over, so nothing here frees it; a registered wrapper for that Java object may be
				// reused.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']"
		[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/MediaTargetException$Error", DoNotGenerateAcw=true)]
		public sealed class Error : global::Java.Lang.Enum {

			/// <summary>
			/// Separate lookup table for the nested Java enum, named in the `$` form JNI uses for
			/// nested classes.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/MediaTargetException$Error", typeof (Error));

			/// <summary>
			/// This member and the overrides below play the same roles as in the outer class, but
			/// resolve to the enum's Java class and managed type.
			/// </summary>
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
			/// Error values come only from wrapping Java enum constants (the static properties,
			/// ValueOf, Values); since this constructor is internal, code outside this assembly
			/// cannot create one.
			/// </summary>
			internal Error (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']/field[@name='INVALID_PARAMS']"
			[Register ("INVALID_PARAMS")]
			public static global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error InvalidParams {
				// Each read fetches the static field from Java again; the key is the field name
				// plus its JNI type, and the returned local reference is taken over by GetObject.
				get {
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error> (_members.StaticFields.GetObjectValue ("INVALID_PARAMS.Lcom/solrolin/android/litr/exception/MediaTargetException$Error;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']/field[@name='IO_FAILUE']"
			[Register ("IO_FAILUE")]
			public static global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error IoFailue {
				// Same pattern as InvalidParams, reading the IO_FAILUE constant.
				get {
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error> (_members.StaticFields.GetObjectValue ("IO_FAILUE.Lcom/solrolin/android/litr/exception/MediaTargetException$Error;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']/field[@name='NO_OUTPUT_TRACKS']"
			[Register ("NO_OUTPUT_TRACKS")]
			public static global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error NoOutputTracks {
				// Same pattern, reading the NO_OUTPUT_TRACKS constant.
				get {
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error> (_members.StaticFields.GetObjectValue ("NO_OUTPUT_TRACKS.Lcom/solrolin/android/litr/exception/MediaTargetException$Error;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']/field[@name='UNSUPPORTED_URI_TYPE']"
			[Register ("UNSUPPORTED_URI_TYPE")]
			public static global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error UnsupportedUriType {
				// Same pattern, reading the UNSUPPORTED_URI_TYPE constant.
				get {
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error> (_members.StaticFields.GetObjectValue ("UNSUPPORTED_URI_TYPE.Lcom/solrolin/android/litr/exception/MediaTargetException$Error;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/solrolin/android/litr/exception/MediaTargetException$Error;", "")]
			public static unsafe global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error ValueOf (string name)
			{
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/solrolin/android/litr/exception/MediaTargetException$Error;";
				// The name is matched against the Java constant names, so "INVALID_PARAMS" returns
				// InvalidParams but "InvalidParams" does not match. For an unknown or null name,
				// Java's enum valueOf throws, and that Java exception surfaces here.
				var native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Frees the temporary Java string whether the call returns or throws.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaTargetException.Error']/method[@name='values' and count(parameter)=0]"
			[global::Android.Runtime.Register ("values", "()[Lcom/solrolin/android/litr/exception/MediaTargetException$Error;", "")]
			public static unsafe global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error[] Values ()
			{
				const string __id = "values.()[Lcom/solrolin/android/litr/exception/MediaTargetException$Error;";
				try {
					// Java's values() returns a new array of all constants in declaration order.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					// GetArray copies the Java array into a managed Error[], taking over and
					// releasing the array's local reference.
					return (global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException.Error));
				} finally {
				}
			}

		}
	}
}
