/*
 * Wraps the Java class registered for Uniform2iv so C# can build it from a name, a count and
 * either an int array or a Java IntBuffer. Both constructors follow the same path: they make JNI
 * references for the arguments, create and attach the Java object, then release what they made.
 * The array constructor copies the managed array into a new Java array and copies it back
 * afterwards. The buffer constructor passes the existing Java object's handle directly. Apply
 * forwards to Java, and the static handler pair sends Java calls to apply back to a managed
 * override.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2iv']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform2iv", DoNotGenerateAcw=true)]
	public class Uniform2iv : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
		/// <summary>
		/// Static and shared by all instances; caches the Java class and the method IDs that are
		/// looked up by signature.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform2iv", typeof (Uniform2iv));

		/// <summary>
		/// `new` hides the inherited member so that this returns this class's own JNI handle.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Overridden so that code in the base class looks members up on this Java class.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Xamarin binding does NOT follow .NET naming styles.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Names the Java class this wrapper maps to; ThresholdType below gives the matching
		/// managed type.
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
		/// Lets the runtime wrap an already existing Java object without running either public
		/// constructor.
		/// </summary>
		protected Uniform2iv (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2iv']/constructor[@name='Uniform2iv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int[]']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;I[I)V", "")]
		public unsafe Uniform2iv (string? name, int count, int[]? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java object is already attached to this instance, creating another would leave
			// the wrapper bound to the wrong one.
			if (Handle != IntPtr.Zero)
				return;

			var native_name = JNIEnv.NewString (name);
			// Copies the managed array into a new Java int[] held as a local reference for the
			// duration of the call.
			var native_buffer = JNIEnv.NewArray (buffer);
			try {
				const string __id = "(Ljava/lang/String;I[I)V";
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_name);
				// count is passed through as given; nothing here checks it against the length of
				// buffer.
				__args [1] = new JniArgumentValue (count);
				__args [2] = new JniArgumentValue (native_buffer);
				// Creates the Java object through its (String, int, int[]) constructor; the
				// runtime type lets a managed subclass get its own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// Only when an array was passed: changes the Java constructor made to the Java
				// copy are written back into buffer, and then the local reference is freed. For
				// example, if buffer was {1, 2} and Java set index 0 to 5, buffer ends as {5, 2}.
				if (buffer != null) {
					JNIEnv.CopyArray (native_buffer, buffer);
					JNIEnv.DeleteLocalRef (native_buffer);
				}
				// Keeps the managed array reachable until both the call and the copy-back have
				// finished.
				global::System.GC.KeepAlive (buffer);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2iv']/constructor[@name='Uniform2iv' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.nio.IntBuffer']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;ILjava/nio/IntBuffer;)V", "")]
		public unsafe Uniform2iv (string? name, int count, global::Java.Nio.IntBuffer? buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var native_name = JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;ILjava/nio/IntBuffer;)V";
				var __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue (count);
				// A null buffer becomes a null JNI reference. Otherwise the wrapper's own handle
				// is passed, so no local reference needs deleting here.
				__args [2] = new JniArgumentValue ((object?) buffer == null ? IntPtr.Zero : ((global::Java.Lang.Object) buffer).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// Keeps the IntBuffer wrapper, and therefore its handle, alive until the Java
				// constructor has returned.
				global::System.GC.KeepAlive (buffer);
			}
		}

		/// <summary>
		/// Built lazily on the first request and kept for later registrations.
		/// </summary>
		static Delegate? cb_apply_I;
		#pragma warning disable 0169
		/// <summary>
		/// Referenced only as a string in the Register attribute on Apply, hence the suppressed
		/// unused-member warning.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I is null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// Called from Java. It maps the Java this to its managed wrapper without taking ownership,
		/// then dispatches through the virtual Apply.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2iv __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2iv> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform2iv']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			const string __id = "apply.(I)V";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (glProgram);
			// Calls Java apply with signature int to void, passing glProgram unchanged.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
