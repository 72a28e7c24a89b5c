/*
 * Wraps a Java shader-parameter class that holds a name, a count and a float buffer, so managed
 * code can build it and have it applied to a GL program id. There are two ways to pass the buffer.
 * One constructor copies a managed float[] into a new Java array and copies it back afterwards.
 * The other passes an existing Java FloatBuffer by handle. Both create the Java object through the
 * shared _members table and bind its handle to this instance. Apply passes the program id to Java
 * apply(int). Calls from Java come back through the delegate cached by GetApply_IHandler into
 * n_Apply_I, which calls the virtual Apply on the managed peer.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1fv']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform1fv", DoNotGenerateAcw=true)]
	public partial class Uniform1fv : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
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
		/// With ThresholdType, lets the runtime tell this exact class apart from a managed subclass
		/// when it dispatches Java methods.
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
		/// Runtime hook for wrapping an existing Java object; transfer decides who owns the
		/// incoming reference.
		/// </summary>
		protected Uniform1fv (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// JNI method ids for both constructors and for apply are looked up here by signature and
		/// shared by all instances.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform1fv", typeof (Uniform1fv));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1fv']/constructor[@name='Uniform1fv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='float[]']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;I[F)V", "")]
		public unsafe Uniform1fv (string? name, int count, float[]? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object already backs this instance.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			// Builds a Java float[] holding a copy of buffer's contents; with buffer null the null
			// check in the finally block skips the copy-back and the delete.
			IntPtr native_buffer = global::Android.Runtime.JNIEnv.NewArray (buffer);
			try {
				const string __id = "(Ljava/lang/String;I[F)V";
				var native_value = new global::Java.Interop.JniArgumentValue (native_name);
				var native_value1 = new global::Java.Interop.JniArgumentValue (native_buffer);
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = native_value;
				__args [1] = new global::Java.Interop.JniArgumentValue (count);
				__args [2] = native_value1;
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// The Java object gets the array reference, count and name in signature order;
				// SetHandle binds the new object before FinishCreateInstance so the second step
				// targets this instance.
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				if (buffer != null) {
					// Copies the Java array back into the managed array so any writes the Java
					// constructor made are visible to the caller. For buffer {0.5f, 1f}, a
					// two-element Java float[] is built, passed in, read back into the same two
					// slots, and then its local reference is freed.
					global::Android.Runtime.JNIEnv.CopyArray (native_buffer, buffer);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_buffer);
				}
				// Keeps the managed array reachable until the JNI work above has finished with it.
				GC.KeepAlive (buffer);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1fv']/constructor[@name='Uniform1fv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.nio.FloatBuffer']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;ILjava/nio/FloatBuffer;)V", "")]
		public unsafe Uniform1fv (string? name, int count, global::Java.Nio.FloatBuffer? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;ILjava/nio/FloatBuffer;)V";
				var native_value = new global::Java.Interop.JniArgumentValue (native_name);
				// A null FloatBuffer is sent as a Java null; otherwise the existing Java buffer
				// object is passed by handle, so nothing is copied and nothing is copied back.
				var native_value1 = new global::Java.Interop.JniArgumentValue ((buffer == null) ? IntPtr.Zero : ((global::Java.Lang.Object) buffer).Handle);
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = native_value;
				__args [1] = new global::Java.Interop.JniArgumentValue (count);
				__args [2] = native_value1;
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				// Keeps the FloatBuffer wrapper, and so its Java handle, alive until the
				// constructor call has returned.
				GC.KeepAlive (buffer);
			}
		}

		/// <summary>
		/// Marshaling delegate for Java-to-managed apply calls, built once and reused.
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
		/// Looks up the managed peer without taking ownership of native__this, then calls the
		/// virtual Apply.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1fv __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1fv> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1fv']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			const string __id = "apply.(I)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (glProgram);
			// Runs Java apply(int) on this object; for a managed subclass the thresholds above
			// keep a base call from coming back through n_Apply_I.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
