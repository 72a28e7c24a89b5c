/*
 * Wraps the Java class registered for Uniform3iv so C# can create it from a name, a count and
 * either an int array or a Java IntBuffer. Each constructor builds JNI values for its arguments,
 * creates the Java object, attaches its handle, and frees its local references in finally. The
 * array constructor works on a Java copy of the array and copies it back into the managed array
 * afterwards. The buffer constructor passes the buffer's existing handle. Apply forwards to Java,
 * and the static handler pair sends Java calls to apply to a managed override.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3iv']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform3iv", DoNotGenerateAcw=true)]
	public class Uniform3iv : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
		/// <summary>
		/// Shared static table for this class, used for the Java class handle and the method ID
		/// lookups.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform3iv", typeof (Uniform3iv));

		/// <summary>
		/// `new` hides the parent's member so this yields this class's JNI handle.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Lets base-class code resolve members against this Java class.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Xamarin binding does NOT follow .NET naming styles.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Names the Java class mapped by this wrapper; ThresholdType names the managed type.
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
		/// For the runtime, when it wraps a Java object it already holds.
		/// </summary>
		protected Uniform3iv (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3iv']/constructor[@name='Uniform3iv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int[]']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;I[I)V", "")]
		public unsafe Uniform3iv (string? name, int count, int[]? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object is already bound to this instance.
			if (Handle != IntPtr.Zero)
				return;

			var native_name = JNIEnv.NewString (name);
			// A new Java int[] holding a copy of buffer, held as a local reference.
			var native_buffer = JNIEnv.NewArray (buffer);
			try {
				const string __id = "(Ljava/lang/String;I[I)V";
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_name);
				// count is not checked against buffer's length here.
				__args [1] = new JniArgumentValue (count);
				__args [2] = new JniArgumentValue (native_buffer);
				// Runs the (String, int, int[]) Java constructor; the runtime type gives
				// subclasses their own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// When an array was given, Java-side changes are copied back and then the Java
				// array is freed. For example, {3, 4, 5} changed in Java to {3, 0, 5} leaves
				// buffer as {3, 0, 5}.
				if (buffer != null) {
					JNIEnv.CopyArray (native_buffer, buffer);
					JNIEnv.DeleteLocalRef (native_buffer);
				}
				// Keeps buffer alive until the call and the copy-back are done.
				global::System.GC.KeepAlive (buffer);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3iv']/constructor[@name='Uniform3iv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.nio.IntBuffer']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;ILjava/nio/IntBuffer;)V", "")]
		public unsafe Uniform3iv (string? name, int count, global::Java.Nio.IntBuffer? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var native_name = JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;ILjava/nio/IntBuffer;)V";
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue (count);
				// A null buffer turns into a null JNI reference; otherwise the wrapper's existing
				// handle goes across, with no local reference to free.
				__args [2] = new JniArgumentValue ((object?) buffer == null ? IntPtr.Zero : ((global::Java.Lang.Object) buffer).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// Keeps the IntBuffer wrapper, and thus its handle, valid for the whole call.
				global::System.GC.KeepAlive (buffer);
			}
		}

		/// <summary>
		/// Built once on first request.
		/// </summary>
		static Delegate? cb_apply_I;
		#pragma warning disable 0169
		/// <summary>
		/// Found by name via Apply's Register attribute; it has no direct caller, so the warning is
		/// suppressed.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I is null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// Bridges Java calls to apply: it finds the managed wrapper without taking ownership, then
		/// calls the virtual Apply.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3iv __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3iv> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3iv']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			// The method ID key is apply with signature int to void.
			const string __id = "apply.(I)V";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (glProgram);
			// Calls Java apply virtually, with glProgram unchanged.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
