/*
 * Wraps a Java shader parameter that holds a float matrix uniform under a name, with count and
 * transpose settings, and whose Apply takes a GL program id. The two constructors differ in how
 * the matrix arrives: a managed float array is copied into a new Java array together with an
 * offset, while a Java FloatBuffer is passed by its reference. Apply calls the Java apply method;
 * cb_apply_I, GetApply_IHandler and n_Apply_I route Java calls of apply back into managed Apply so
 * a managed override runs. All JNI lookups go through the static _members table.
 */
using Android.Runtime;
using System;
using System.Diagnostics.CodeAnalysis;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='UniformMatrix4fv']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/UniformMatrix4fv", DoNotGenerateAcw=true)]
	public partial class UniformMatrix4fv : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {

		/// <summary>
		/// JNI class reference of UniformMatrix4fv, taken from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this table makes inherited members resolve against this Java class rather than
		/// ShaderParameter's.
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
		/// subclass when dispatching Apply.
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
		/// Wraps an existing Java object; transfer decides whether this wrapper owns javaReference.
		/// </summary>
		protected UniformMatrix4fv (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Every constructor and method id below is resolved against this JNI class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/UniformMatrix4fv", typeof (UniformMatrix4fv));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='UniformMatrix4fv']/constructor[@name='UniformMatrix4fv' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='boolean'] and parameter[4][@type='float[]'] and parameter[5][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;IZ[FI)V", "")]
		public unsafe UniformMatrix4fv (string name, int count, bool transpose, float[] matrix, int offset) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Already set when the Java side created this object first, so no second Java object
			// is made.
			if (Handle != IntPtr.Zero)
				return;

			// Java string local reference for name; deleted in the finally block whether or not
			// construction throws.
			var native_name = JNIEnv.NewString (name);
			// A Java copy of matrix: later writes to the managed array stay in the managed copy
			// and are not seen on the Java side.
			var native_matrix = JNIEnv.NewArray (matrix);
			// Signature order is String, int, boolean, float array, int, then a void return,
			// matching the five __args slots.
			const string __id = "(Ljava/lang/String;IZ[FI)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue (count);
				__args [2] = new JniArgumentValue (transpose);
				__args [3] = new JniArgumentValue (native_matrix);
				__args [4] = new JniArgumentValue (offset);
				// For a managed subclass the Java constructor runs in FinishCreateInstance, after
				// SetHandle, so callbacks from it find this wrapper.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// Copies the Java array back so any change made during construction reaches
				// matrix, then frees the local reference; a null matrix has nothing to copy.
				if (matrix != null) {
					JNIEnv.CopyArray (native_matrix, matrix);
					JNIEnv.DeleteLocalRef (native_matrix);
				}
				GC.KeepAlive (matrix);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='UniformMatrix4fv']/constructor[@name='UniformMatrix4fv' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='boolean'] and parameter[4][@type='java.nio.FloatBuffer']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;IZLjava/nio/FloatBuffer;)V", "")]
		public unsafe UniformMatrix4fv (string name, int count, bool transpose, global::Java.Nio.FloatBuffer buffer) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Java string local reference for name, released in the finally block.
			var native_name = JNIEnv.NewString (name);
			// Signature order is String, int, boolean, FloatBuffer, then a void return.
			const string __id = "(Ljava/lang/String;IZLjava/nio/FloatBuffer;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue (count);
				__args [2] = new JniArgumentValue (transpose);
				// The buffer is passed by its Java reference, not copied, so the Java constructor
				// gets the same buffer the caller holds; null becomes a Java null.
				__args [3] = new JniArgumentValue ((buffer == null) ? IntPtr.Zero : ((global::Java.Lang.Object) buffer).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
				// Keeps the buffer wrapper reachable until the JNI calls end so its handle in
				// __args stays valid.
				GC.KeepAlive (buffer);
			}
		}

		/// <summary>
		/// Delegate handed to the runtime for Java calls of apply; built on first use and then
		/// reused.
		/// </summary>
		static Delegate cb_apply_I;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Apply; the runtime calls it to bind Java apply to
		/// managed code when a managed subclass overrides Apply.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I == null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// Java-side entry: finds the managed object for native__this without taking that
		/// reference, then calls the virtual Apply so an override runs.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.UniformMatrix4fv __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.UniformMatrix4fv> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Apply (glProgram);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='UniformMatrix4fv']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			// Method id is the Java name, a dot, then its signature: one int, void return.
			const string __id = "apply.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (glProgram);
			// Picks a virtual or non-virtual Java call from the managed type, so a base call from
			// an override reaches Java instead of looping back through n_Apply_I.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
