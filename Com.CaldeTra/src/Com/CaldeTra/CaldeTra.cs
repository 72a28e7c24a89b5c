/*
 * Exposes the static methods of the Java class com/caldetra/CaldeTra to C#. Each wrapper turns any
 * string arguments into JNI local references and packs every argument into a stack-allocated
 * JniArgumentValue array. It then invokes the Java static void method through the shared _members,
 * using an id made of the method name and its JNI signature. Where string references were created,
 * it deletes them in a finally block. The class has no public constructor, and the protected one
 * only wraps a Java reference that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.CaldeTra {
	/// <summary>
	/// The library's entry point: static calls that start and cancel recording and describe the
	/// user and screens to it.
	/// </summary>
	// Metadata.xml XPath class reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']"
	[global::Android.Runtime.Register ("com/caldetra/CaldeTra", DoNotGenerateAcw=true)]
	public partial class CaldeTra : global::Java.Lang.Object {
		/// <summary>
		/// Every static call and the peer properties below resolve the Java class and its methods
		/// through this one object. Its class name must match the Register attribute, or the
		/// lookups will not find the Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/CaldeTra", typeof (CaldeTra));

		internal static IntPtr class_ref {
			get {
				// Returns the raw JNI handle of the Java class, taken from the same peer type that
				// _members resolved.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Instance peers report the same shared members, so they use the same class lookup as
			// the static calls.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Reports the Java class handle from _members, so the runtime sees this binding's Java
			// class as its threshold class.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object; transfer says whether the wrapper
		/// takes ownership of javaReference.
		/// </summary>
		protected CaldeTra (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


		/// <summary>
		/// Starts recording with the app key; the session begins once the key is verified.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='startWithKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("startWithKey", "(Ljava/lang/String;)V", "")]
		public static unsafe void StartWithKey (string? appKey)
		{
			// The id is the method name, a dot, and the exact JNI signature; if the signature does
			// not match the Java method, the lookup cannot find it.
			const string __id = "startWithKey.(Ljava/lang/String;)V";
			// A null appKey becomes a zero handle, so Java receives null.
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			try {
				// The array lives on the stack for this call only, and its length must equal the
				// parameter count in the signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_appKey);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Runs even when the Java call throws, so no local reference is left on the
				// calling thread.
				JNIEnv.DeleteLocalRef (native_appKey);
			}
		}

		/// <summary>
		/// When off, screens are named only through TagScreenName.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='setAutomaticScreenNameTagging' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setAutomaticScreenNameTagging", "(Z)V", "")]
		public static unsafe void SetAutomaticScreenNameTagging (bool enable)
		{
			const string __id = "setAutomaticScreenNameTagging.(Z)V";
			// A boolean is passed by value and creates no local reference, so no cleanup block is
			// needed.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enable);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='setUserProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("setUserProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void SetUserProperty (string? key, string? value)
		{
			const string __id = "setUserProperty.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_key = JNIEnv.NewString (key);
			// Both strings are converted before the call, and both are released together in the
			// finally block.
			IntPtr native_value = JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_value);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='setUserProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("setUserProperty", "(Ljava/lang/String;I)V", "")]
		public static unsafe void SetUserProperty (string? key, int value)
		{
			// The three overloads share one Java name, and only the signature picks among them.
			// For example, SetUserProperty("age", 30) sends "(Ljava/lang/String;I)V", and the C#
			// int maps to JNI I.
			const string __id = "setUserProperty.(Ljava/lang/String;I)V";
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				// The int goes by value, so only the key needs releasing.
				__args [1] = new JniArgumentValue (value);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='setUserProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register ("setUserProperty", "(Ljava/lang/String;Z)V", "")]
		public static unsafe void SetUserProperty (string? key, bool value)
		{
			// The Z in the signature is the JNI boolean; a C# bool selects this overload over the
			// int one.
			const string __id = "setUserProperty.(Ljava/lang/String;Z)V";
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (value);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='setUserIdentity' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setUserIdentity", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetUserIdentity (string? userIdentity)
		{
			const string __id = "setUserIdentity.(Ljava/lang/String;)V";
			// As with the other strings, a null identity reaches Java as null.
			IntPtr native_userIdentity = JNIEnv.NewString (userIdentity);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_userIdentity);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_userIdentity);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='tagScreenName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("tagScreenName", "(Ljava/lang/String;)V", "")]
		public static unsafe void TagScreenName (string? screenName)
		{
			const string __id = "tagScreenName.(Ljava/lang/String;)V";
			// The screen name is converted here and released in the finally block below.
			IntPtr native_screenName = JNIEnv.NewString (screenName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_screenName);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_screenName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='setMultiSessionRecord' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setMultiSessionRecord", "(Z)V", "")]
		public static unsafe void SetMultiSessionRecord (bool recordMultipleSessions)
		{
			const string __id = "setMultiSessionRecord.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The flag is passed by value, as in SetAutomaticScreenNameTagging.
			__args [0] = new JniArgumentValue (recordMultipleSessions);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		/// <summary>
		/// Drops the session being recorded; nothing of it is uploaded.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/class[@name='CaldeTra']/method[@name='cancelCurrentSession' and count(parameter)=0]"
		[Register ("cancelCurrentSession", "()V", "")]
		public static unsafe void CancelCurrentSession ()
		{
			const string __id = "cancelCurrentSession.()V";
			// The method takes no parameters, so null is passed in place of an argument array.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}
	}
}
