/*
 * Wraps a Java exception raised when a media source fails, carrying an error kind, the input Uri
 * and an underlying Throwable. The nested Error class wraps the Java enum of error kinds: its
 * constant is read from a static Java field, and ValueOf and Values call the enum's static
 * methods. The outer and nested classes each keep their own static _members table; inside Error
 * the name _members resolves to the nested table, so those lookups hit the
 * MediaSourceException$Error class. GetError calls from managed code into Java, while
 * GetGetErrorHandler and n_GetError carry Java calls of getError back into managed code, so a
 * managed override is what Java sees.
 */
using Android.Runtime;
using System;
using System.Diagnostics.CodeAnalysis;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Exception
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/MediaSourceException", DoNotGenerateAcw=true)]
	public partial class MediaSourceException : global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException {

		/// <summary>
		/// JNI class reference of MediaSourceException itself, taken from the outer _members table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this table makes inherited members look up methods and fields on the Java
		/// MediaSourceException class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			get { return _members; }
		}

		/// <summary>
		/// Paired with ThresholdType so the runtime can tell a plain wrapper from a managed
		/// subclass when choosing how to dispatch.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
		protected override IntPtr ThresholdClass {
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
		protected override global::System.Type ThresholdType {
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java exception; transfer decides whether this wrapper takes ownership
		/// of javaReference.
		/// </summary>
		protected MediaSourceException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The JNI name must name the Java class exactly, as every constructor and method id below
		/// is resolved against it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/MediaSourceException", typeof (MediaSourceException));

		// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']/class[@name='Error']"
		[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/MediaSourceException$Error", DoNotGenerateAcw=true)]
		public sealed class Error : global::Java.Lang.Enum {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']/class[@name='Error']/field[@name='DATA_SOURCE']"
			[Register ("DATA_SOURCE")]
			public static global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error DataSource {
				// Each read fetches the Java static field anew and wraps the returned local
				// reference, taking ownership of it; the wrapper may be one already mapped to the
				// same Java constant.
				get {
					// A field id is the field name, a dot, then the field's JNI type, which here
					// is the enum class itself.
					const string __id = "DATA_SOURCE.Lcom/solrolin/android/litr/exception/MediaSourceException$Error;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}
		
			/// <summary>
			/// Handle of the nested enum class, not of MediaSourceException, because _members here
			/// is the nested table.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}
		
			/// <summary>
			/// Gives Error its own table so enum lookups go to MediaSourceException$Error rather
			/// than to the outer exception class.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
				get { return _members; }
			}
		
			/// <summary>
			/// Lets the runtime compare against the enum class when deciding how to dispatch calls
			/// on an Error wrapper.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			protected override IntPtr ThresholdClass {
				[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
		
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			protected override global::System.Type ThresholdType {
				[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal, so only this assembly wraps existing constants; Java enum constants cannot
			/// be created from outside, so no public constructor is offered.
			/// </summary>
			internal Error (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}



			/// <summary>
			/// The dollar sign is the JVM spelling of a class nested inside MediaSourceException.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/MediaSourceException$Error", typeof (Error));

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']/class[@name='Error']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/solrolin/android/litr/exception/MediaSourceException$Error;", "")]
			public static unsafe Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error ValueOf (string name)
			{
				// Creates a Java string local reference for name; the finally block deletes it
				// whether the call returns or throws.
				var native_name = JNIEnv.NewString (name);
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/solrolin/android/litr/exception/MediaSourceException$Error;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					// A Java enum valueOf throws when the name matches no constant, and that Java
					// exception comes out of this call.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']/class[@name='Error']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/solrolin/android/litr/exception/MediaSourceException$Error;", "")]
			public static unsafe Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error[] Values ()
			{
				const string __id = "values.()[Lcom/solrolin/android/litr/exception/MediaSourceException$Error;";
				// Values takes no arguments, so null is passed in place of an argument array.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// The Java array is copied into a new managed array of wrappers, so reordering or
				// replacing its items leaves the enum untouched.
				return (Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error));
			}

		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']/constructor[@name='MediaSourceException' and count(parameter)=3 and parameter[1][@type='com.solrolin.android.litr.exception.MediaSourceException.Error'] and parameter[2][@type='android.net.Uri'] and parameter[3][@type='java.lang.Throwable']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/solrolin/android/litr/exception/MediaSourceException$Error;Landroid/net/Uri;Ljava/lang/Throwable;)V", "")]
		public unsafe MediaSourceException (global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error? error, global::Android.Net.Uri? inputUri, global::Java.Lang.Throwable? throwable) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Set already when the Java side created this object first, so no second Java
			// exception is built.
			if (Handle != IntPtr.Zero)
				return;

			// Signature order is Error, android.net.Uri, Throwable, then a void return; the three
			// __args slots must follow it.
			const string __id = "(Lcom/solrolin/android/litr/exception/MediaSourceException$Error;Landroid/net/Uri;Ljava/lang/Throwable;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// Each null argument becomes a Java null rather than failing on the cast.
				__args [0] = new JniArgumentValue ((error == null) ? IntPtr.Zero : ((global::Java.Lang.Object) error).Handle);
				__args [1] = new JniArgumentValue ((inputUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) inputUri).Handle);
				__args [2] = new JniArgumentValue ((throwable == null) ? IntPtr.Zero : ((global::Java.Lang.Object) throwable).Handle);
				// For a managed subclass the Java constructor runs in FinishCreateInstance, after
				// SetHandle, so callbacks from it can find this wrapper.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// All three wrappers stay reachable until the JNI calls end, keeping the handles
				// in __args valid.
				GC.KeepAlive (error);
				GC.KeepAlive (inputUri);
				GC.KeepAlive (throwable);
			}
		}

		/// <summary>
		/// Delegate handed to the runtime for Java calls of getError; built on first use and then
		/// reused.
		/// </summary>
		static Delegate cb_getError;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on GetError; the runtime calls it to get the delegate it
		/// binds to the Java method when a managed subclass overrides GetError.
		/// </summary>
		static Delegate GetGetErrorHandler ()
		{
			if (cb_getError == null)
				cb_getError = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetError);
			return cb_getError;
		}

		/// <summary>
		/// Java-side entry: finds the managed object for native__this without taking that
		/// reference, calls the virtual GetError so an override runs, and returns the result as a
		/// new local JNI reference for Java.
		/// </summary>
		static IntPtr n_GetError (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetError ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='MediaSourceException']/method[@name='getError' and count(parameter)=0]"
		[Register ("getError", "()Lcom/solrolin/android/litr/exception/MediaSourceException$Error;", "GetGetErrorHandler")]
		public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error GetError ()
		{
			// Method id is the Java name, a dot, then its JNI signature: no parameters, returning
			// the Error enum.
			const string __id = "getError.()Lcom/solrolin/android/litr/exception/MediaSourceException$Error;";
			// Picks a virtual or non-virtual Java call from the object's managed type, so a base
			// call made inside an override reaches Java instead of looping back through
			// n_GetError.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException.Error> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
