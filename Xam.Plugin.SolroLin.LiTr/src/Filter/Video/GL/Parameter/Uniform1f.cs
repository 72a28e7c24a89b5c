/*
 * Wraps a Java shader-parameter class that holds a name and one float, so managed code can build
 * it and have it applied to a GL program id. The public constructor turns the name into a JNI
 * string and creates the Java object through the shared _members table, then binds that object's
 * handle to this instance. Apply passes the program id to the Java apply(int) method. Calls from
 * Java come back through the delegate cached by GetApply_IHandler into n_Apply_I, which finds this
 * managed peer and calls its virtual Apply.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1f']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform1f", DoNotGenerateAcw=true)]
	public partial class Uniform1f : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
		/// <summary>
		/// Raw JNI handle of the Java class, taken from _members, for code that needs the class
		/// rather than an instance.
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
		/// Together with ThresholdType this lets the runtime tell whether an instance is exactly
		/// this class or a managed subclass, which decides how Java methods are dispatched.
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
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes ownership of the given JNI reference.
		/// </summary>
		protected Uniform1f (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// One table per class: the constructor and Apply look up their JNI method ids here by
		/// signature string, so those lookups are shared across all instances.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =  new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform1f", typeof (Uniform1f));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1f']/constructor[@name='Uniform1f' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;F)V", "")]
		public unsafe Uniform1f (string? name, float value) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object already backs this instance, for example when
			// Java created it first, so no second one is built.
			if (Handle != IntPtr.Zero)
				return;

			// Local JNI reference to a Java copy of name; the finally block frees it even if
			// construction throws.
			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;F)V";
				var native_value = new global::Java.Interop.JniArgumentValue (native_name);
				// Slots must follow the signature order, String then float: for new
				// Uniform1f("uAlpha", 0.5f), slot 0 gets the string reference and slot 1 gets 0.5.
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = native_value;
				__args [1] = new global::Java.Interop.JniArgumentValue (value);
				// Passing GetType() lets a managed subclass be created as its own Java type;
				// SetHandle takes over the returned local reference before FinishCreateInstance,
				// which needs this instance already bound.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
			}
		}
		/// <summary>
		/// Marshaling delegate for Java-to-managed apply calls, built on first request and reused
		/// after that.
		/// </summary>
		static Delegate? cb_apply_I;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on Apply names this method, and the runtime calls it by that name
		/// when a Java-side override of apply must reach managed code.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I is null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// DoNotTransfer leaves native__this owned by the Java caller, and the call goes through
		/// the virtual Apply so a managed override runs.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1f __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1f> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform1f']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			const string __id = "apply.(I)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (glProgram);
			// Runs the Java apply(int) on this object's handle; the thresholds above let a managed
			// subclass's base call reach the Java method instead of looping back through
			// n_Apply_I.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
