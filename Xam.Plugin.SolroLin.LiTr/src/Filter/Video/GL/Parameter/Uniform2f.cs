/*
 * Wraps a Java shader-parameter class that holds a name and two floats, so managed code can build
 * it and have it applied to a GL program id. The public constructor turns the name into a JNI
 * string, creates the Java object through the shared _members table and binds that object's handle
 * to this instance. Apply passes the program id to Java apply(int). Java calls come back through
 * the delegate cached by GetApply_IHandler into n_Apply_I, which finds the managed peer and calls
 * its virtual Apply.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2f']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform2f", DoNotGenerateAcw=true)]
	public partial class Uniform2f : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
		/// <summary>
		/// Raw JNI handle of the Java class, read from _members.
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

		/// <summary>
		/// With ThresholdType, tells the runtime whether an instance is exactly this class or a
		/// managed subclass, which decides how Java methods are dispatched.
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
		/// Used by the runtime to wrap a Java object that already exists; transfer sets ownership
		/// of the given reference.
		/// </summary>
		protected Uniform2f (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Per-class cache of JNI method ids, looked up by signature string and shared by the
		/// constructor and Apply.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform2f", typeof (Uniform2f));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2f']/constructor[@name='Uniform2f' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='float'] and parameter[3][@type='float']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;FF)V", "")]
		public unsafe Uniform2f (string? name, float value1, float value2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object already backs this instance, so no second one
			// is built.
			if (Handle != IntPtr.Zero)
				return;

			// Local JNI reference to a Java copy of name, released in the finally block even if
			// construction throws.
			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;FF)V";
				var native_value = new global::Java.Interop.JniArgumentValue (native_name);
				// Three slots in signature order, String then float then float: new
				// Uniform2f("uSize", 640f, 480f) fills them with the string reference, 640 and
				// 480, so swapping value1 and value2 swaps them on the Java side too.
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = native_value;
				__args [1] = new global::Java.Interop.JniArgumentValue (value1);
				__args [2] = new global::Java.Interop.JniArgumentValue (value2);
				// GetType() lets a managed subclass be created as its own Java type; SetHandle
				// takes over the returned local reference before FinishCreateInstance acts on this
				// instance.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
			}
		}
		/// <summary>
		/// Marshaling delegate for Java-to-managed apply calls, created on first request.
		/// </summary>
		static Delegate? cb_apply_I;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Apply; the runtime calls it when a Java-side apply
		/// must reach a managed override.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I is null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// DoNotTransfer leaves native__this owned by the Java caller; the virtual Apply call lets
		/// a managed override run.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2f __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2f> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2f']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			const string __id = "apply.(I)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (glProgram);
			// Runs Java apply(int) on this object's handle; the thresholds above let a subclass's
			// base call reach Java instead of n_Apply_I.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
