/*
 * Wraps the Java class registered for Uniform3fv so C# can create it from a name, a count and
 * either a float array or a Java FloatBuffer. Each constructor turns its arguments into JNI
 * values, creates the Java object, binds its handle, and releases its local references in finally.
 * The array constructor sends a Java copy of the managed array and copies it back afterwards. The
 * buffer constructor hands over the buffer's existing handle. Apply forwards to Java, and the
 * static handler pair routes Java calls to apply into a managed override.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3fv']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform3fv", DoNotGenerateAcw=true)]
	public class Uniform3fv : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
		/// <summary>
		/// Shared static table through which every instance finds the Java class and its method
		/// IDs.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform3fv", typeof (Uniform3fv));

		/// <summary>
		/// JNI handle of this Java class; `new` hides the parent's member of the same name.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Makes inherited code look up members on this Java class.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Xamarin binding does NOT follow .NET naming styles.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Identifies the Java class behind this wrapper; ThresholdType gives the managed side.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Xamarin binding does NOT follow .NET naming styles.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Xamarin binding does NOT follow .NET naming styles.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists instead of creating one.
		/// </summary>
		protected Uniform3fv (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3fv']/constructor[@name='Uniform3fv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='float[]']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;I[F)V", "")]
		public unsafe Uniform3fv (string? name, int count, float[]? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Stops here when a Java object is already attached, so no second object is created.
			if (Handle != IntPtr.Zero)
				return;

			var native_name = JNIEnv.NewString (name);
			// Copies buffer into a new Java float[] local reference.
			var native_buffer = JNIEnv.NewArray (buffer);
			try {
				const string __id = "(Ljava/lang/String;I[F)V";
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_name);
				// count is forwarded as is; it is not compared with buffer's length here.
				__args [1] = new JniArgumentValue (count);
				__args [2] = new JniArgumentValue (native_buffer);
				// Creates the Java object with the (String, int, float[]) constructor, using the
				// runtime type so that subclasses get their own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// When an array was given, Java-side writes are copied back before the Java copy
				// is freed. For example, {0.1, 0.2, 0.3} changed in Java to {0.1, 0.9, 0.3} leaves
				// buffer as {0.1, 0.9, 0.3}.
				if (buffer != null) {
					JNIEnv.CopyArray (native_buffer, buffer);
					JNIEnv.DeleteLocalRef (native_buffer);
				}
				// Keeps buffer reachable through the JNI call and the copy-back.
				global::System.GC.KeepAlive (buffer);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3fv']/constructor[@name='Uniform3fv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.nio.FloatBuffer']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;ILjava/nio/FloatBuffer;)V", "")]
		public unsafe Uniform3fv (string? name, int count, global::Java.Nio.FloatBuffer? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var native_name = JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;ILjava/nio/FloatBuffer;)V";
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue (count);
				// Null becomes a null JNI reference; otherwise the FloatBuffer wrapper's own
				// handle is passed, so there is nothing to delete afterwards.
				__args [2] = new JniArgumentValue ((object?) buffer == null ? IntPtr.Zero : ((global::Java.Lang.Object) buffer).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// Keeps the FloatBuffer wrapper alive until the Java constructor has returned, so
				// its handle stays valid during the call.
				global::System.GC.KeepAlive (buffer);
			}
		}

		/// <summary>
		/// Lazily created delegate, reused once built.
		/// </summary>
		static Delegate? cb_apply_I;
		#pragma warning disable 0169
		/// <summary>
		/// Looked up by name from the Register attribute on Apply; it has no direct caller, so the
		/// unused warning is off.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I is null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// Receives Java calls to apply, finds the managed wrapper without taking the reference,
		/// and calls the virtual Apply so that overrides run.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3fv __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3fv> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3fv']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			// Key for the cached method ID: the name apply with signature int to void.
			const string __id = "apply.(I)V";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (glProgram);
			// Forwards glProgram to Java apply through a virtual call.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
