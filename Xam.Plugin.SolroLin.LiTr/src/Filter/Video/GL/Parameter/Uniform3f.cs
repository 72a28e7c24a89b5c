/*
 * Exposes the Java class registered for Uniform3f to C#. The public constructor builds an instance
 * from a name and three floats, and Apply calls its apply(int) method through JNI. The constructor
 * creates the Java object and binds its handle to this wrapper. The static delegate handler lets
 * Java calls to apply land in a managed override. All members look up the Java class and its
 * methods through one shared static table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3f']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform3f", DoNotGenerateAcw=true)]
	public class Uniform3f : global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter {
		/// <summary>
		/// Per-class table of JNI lookups; its class name must match the registered Java class for
		/// method IDs to resolve.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/video/gl/parameter/Uniform3f", typeof (Uniform3f));

		/// <summary>
		/// Returns this class's JNI handle; `new` keeps the parent's member of the same name from
		/// being used here.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this table makes inherited code resolve against this class's methods.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "IDE1006:Naming Styles", Justification = "Xamarin binding does NOT follow .NET naming styles.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the runtime the Java class this wrapper corresponds to, paired with ThresholdType.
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
		/// For the runtime only, when it wraps an existing Java object; transfer decides who owns
		/// the reference.
		/// </summary>
		protected Uniform3f (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3f']/constructor[@name='Uniform3f' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;FFF)V", "")]
		public unsafe Uniform3f (string? name, float value1, float value2, float value3) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a Java object is already bound, so one wrapper never creates a
			// second Java object.
			if (Handle != IntPtr.Zero)
				return;

			// A local string reference that is released in finally, whether or not construction
			// succeeds.
			var native_name = JNIEnv.NewString (name);
			try {
				const string __id = "(Ljava/lang/String;FFF)V";
				// Four slots matching the signature (String, float, float, float). For example,
				// ("t", 0.5f, 1f, 2f) puts 0.5, 1 and 2 in slots 1 to 3 as floats.
				var __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_name);
				__args [1] = new JniArgumentValue (value1);
				__args [2] = new JniArgumentValue (value2);
				__args [3] = new JniArgumentValue (value3);
				// Starts creation with the runtime type, so a managed subclass is created as its
				// own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The wrapper takes over the new local reference as its handle before creation is
				// finished.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Only the name needs freeing, because the three float values are passed by value.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// Cached delegate, created on first request.
		/// </summary>
		static Delegate? cb_apply_I;
		#pragma warning disable 0169
		/// <summary>
		/// Found by the runtime through the name in Apply's Register attribute; it has no direct
		/// callers, so the unused-member warning is silenced.
		/// </summary>
		static Delegate GetApply_IHandler ()
		{
			if (cb_apply_I is null)
				cb_apply_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_Apply_I);
			return cb_apply_I;
		}

		/// <summary>
		/// Java-to-managed bridge for apply: it looks up the wrapper for the Java this without
		/// taking its reference, then calls the virtual Apply.
		/// </summary>
		static void n_Apply_I (IntPtr jnienv, IntPtr native__this, int glProgram)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3f __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3f> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Apply (glProgram);
		}
		#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.parameter']/class[@name='Uniform3f']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("apply", "(I)V", "GetApply_IHandler")]
		public override unsafe void Apply (int glProgram)
		{
			// The method name and JNI signature form the lookup key in the shared table.
			const string __id = "apply.(I)V";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (glProgram);
			// A virtual JNI call into Java apply, with glProgram passed through unchanged.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
