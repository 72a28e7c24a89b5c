/*
 * Wraps a Java shader-parameter class that holds a name, a count and an int buffer, so managed
 * code can build it and have it applied to a GL program id. One constructor copies a managed int[]
 * into a new Java array and copies it back after the call. The other passes an existing Java
 * IntBuffer by its handle. Both build the Java object through the shared _members table and bind
 * its handle to this instance. Apply passes the program id to Java apply(int). Java calls come
 * back through the delegate cached by GetApply_IHandler into n_Apply_I, which calls the virtual
 * Apply on the managed peer.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1iv']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform1iv", DoNotGenerateAcw=true)]
	public partial class Uniform1iv : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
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
		/// With ThresholdType, lets the runtime tell this exact class from a managed subclass when
		/// it dispatches Java methods.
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
		protected Uniform1iv (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Both constructors and apply look up their JNI method ids here by signature, shared by
		/// all instances.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform1iv", typeof (Uniform1iv));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1iv']/constructor[@name='Uniform1iv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int[]']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;I[I)V", "")]
		public unsafe Uniform1iv (string? name, int count, int[]? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object already backs this instance.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			// Builds a Java int[] holding a copy of buffer; when buffer is null, the finally
			// block's null check skips the copy-back and the delete.
			IntPtr native_buffer = global::Android.Runtime.JNIEnv.NewArray (buffer);
			try {
				const string __id = "(Ljava/lang/String;I[I)V";
				var native_value = new global::Java.Interop.JniArgumentValue (native_name);
				var native_value1 = new global::Java.Interop.JniArgumentValue (native_buffer);
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = native_value;
				__args [1] = new global::Java.Interop.JniArgumentValue (count);
				__args [2] = native_value1;
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Arguments go in signature order, name then count then array; SetHandle binds the
				// new object before FinishCreateInstance so the second step targets this instance.
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				if (buffer != null) {
					// Copies the Java array back into the managed one so writes made on the Java
					// side show up in the caller's array. For buffer {3, 7}, a two-element Java
					// int[] is passed in and read back into the same two slots, and then its local
					// reference is freed.
					global::Android.Runtime.JNIEnv.CopyArray (native_buffer, buffer);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_buffer);
				}
				// Keeps the managed array reachable until the JNI calls above are done with it.
				GC.KeepAlive (buffer);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1iv']/constructor[@name='Uniform1iv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.nio.IntBuffer']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;ILjava/nio/IntBuffer;)V", "")]
		public unsafe Uniform1iv (string? name, int count, global::Java.Nio.IntBuffer? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;ILjava/nio/IntBuffer;)V";
				var native_value = new global::Java.Interop.JniArgumentValue (native_name);
				// A null IntBuffer is sent as a Java null; otherwise the existing Java buffer is
				// passed by handle, so nothing is copied either way.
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
				// Keeps the IntBuffer wrapper and its Java handle alive until the constructor call
				// has returned.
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
		/// Finds the managed peer without taking ownership of native__this, then calls the virtual
		/// Apply.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1iv __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1iv> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1iv']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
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
