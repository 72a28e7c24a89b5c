/*
 * Wraps an abstract Java shader parameter that has an int type (uniform or attribute) and a string
 * name. Both are read and written straight through Java instance fields over JNI on every access,
 * with no managed copy. Java can call apply(int) or getLocation(int) on an object backed by a .NET
 * subclass; the handler delegates n_Apply_I and n_GetLocation_I then find the managed peer and
 * forward the call to its override. ShaderParameterInvoker is the concrete wrapper for Java
 * objects that have no managed subclass, and its Apply calls the Java method directly. Calls from
 * .NET to GetLocation always go through JNI to Java's getLocation.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter", DoNotGenerateAcw=true)]
	public abstract class ShaderParameter : global::Java.Lang.Object {
		
		

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='ShaderParameter']/field[@name='TYPE_ATTRIBUTE']"
		[Register ("TYPE_ATTRIBUTE")]
		public const int TypeAttribute = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='ShaderParameter']/field[@name='TYPE_UNIFORM']"
		[Register ("TYPE_UNIFORM")]
		public const int TypeUniform = (int) 0;

		/// <summary>
		/// Each get reads the Java field "name" anew, so a change made on the Java side is seen
		/// immediately; nothing is cached.
		/// </summary>
		[Register ("name")]
		public unsafe string Name {
			get {
				const string __id = "name.Ljava/lang/String;";
				
			// The getter takes ownership of the returned local reference, so JNIEnv.GetString
			// frees it after copying the characters into a .NET string.
			var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "name.Ljava/lang/String;";
				
				// Creates a temporary Java string for the field. The local reference is deleted in
				// finally even if SetValue throws, and the field keeps the string alive on its
				// own.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Holds TypeUniform (0) or TypeAttribute (1), as the IntDef on the constructor lists, but
		/// the setter writes any int without a range check.
		/// </summary>
		[Register ("type")]
		public unsafe int Type {
			get {
				const string __id = "type.I";
				return _members.InstanceFields.GetInt32Value (__id, this);
			}
			set {
				const string __id = "type.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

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
		/// The runtime uses this constructor to wrap an existing Java object;
		/// ShaderParameterInvoker reaches it through its own public constructor.
		/// </summary>
		protected ShaderParameter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter", typeof (ShaderParameter));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='ShaderParameter']/constructor[@name='ShaderParameter' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register (".ctor", "(ILjava/lang/String;)V", "")]
		protected unsafe ShaderParameter ([global::Android.Runtime.IntDefAttribute (Type="Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter", Fields=new string[] { "TypeUniform", "TypeAttribute" })] int type, string name)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object is already attached to this instance.
			if (Handle != IntPtr.Zero)
				return;

			// The name becomes a Java string only for the duration of the constructor call; its
			// local reference is released in finally whether or not creation succeeds.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Arguments are placed in the order of the JNI signature (ILjava/lang/String;):
				// the int type first, then the name.
				__args [0] = new JniArgumentValue (type);
				__args [1] = new JniArgumentValue (native_name);
				JniObjectReference o;
				o = _members.InstanceMethods.StartCreateInstance ("(ILjava/lang/String;)V", GetType (), __args);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(ILjava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// Caches the delegate for Java's apply(int); it is built on the first request and reused
		/// afterwards.
		/// </summary>
		static Delegate cb_apply_I;
#pragma warning disable 0169
		/// <summary>
		/// The runtime finds this method through the name "GetApply_IHandler" in the Register
		/// attribute on Apply, and the delegate it returns is bound to the Java native method.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I == null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// Entry point when Java calls apply(int). It looks up the managed peer for native__this
		/// without taking ownership of the reference (DoNotTransfer) and calls the abstract Apply,
		/// so the subclass override runs.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Apply (p0);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='ShaderParameter']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("apply", "(I)V", "GetApply_IHandler")]
		public abstract void Apply (int p0);

		/// <summary>
		/// Caches the delegate for Java's getLocation(int), in the same lazy way as cb_apply_I.
		/// </summary>
		static Delegate cb_getLocation_I;
#pragma warning disable 0169
		static Delegate GetGetLocation_IHandler ()
		{
			if (cb_getLocation_I == null)
				cb_getLocation_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_GetLocation_I);
			return cb_getLocation_I;
		}

		/// <summary>
		/// Entry point when Java calls getLocation(int); it forwards glProgram to the managed
		/// GetLocation and hands the int result back to Java.
		/// </summary>
		static int n_GetLocation_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.GetLocation (glProgram);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='ShaderParameter']/method[@name='getLocation' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getLocation", "(I)I", "GetGetLocation_IHandler")]
		protected virtual unsafe int GetLocation (int glProgram)
		{
			// The id joins the Java method name and its JNI signature; the call passes glProgram
			// to Java's getLocation and returns the int that Java computes.
			const string __id = "getLocation.(I)I";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (glProgram);
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
			}
		}
	}

	/// <summary>
	/// Concrete wrapper used when a Java ShaderParameter object must be shown in .NET but has no
	/// managed subclass of its own.
	/// </summary>
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter", DoNotGenerateAcw=true)]
	internal class ShaderParameterInvoker : ShaderParameter {
		
		public ShaderParameterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// A separate _members keyed to the same Java class but bound to the invoker type, so
		/// JniPeerMembers and ThresholdType report ShaderParameterInvoker.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter", typeof (ShaderParameterInvoker));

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

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='ShaderParameter']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int p0)
		{
			// Apply has no managed body here; InvokeAbstractVoidMethod calls the Java apply(int)
			// on the wrapped object with p0.
			const string __id = "apply.(I)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
			}
		}
	}
}
