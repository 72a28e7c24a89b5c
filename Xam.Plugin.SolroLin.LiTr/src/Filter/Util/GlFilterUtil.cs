/*
 * Gives managed code access to a Java helper that builds a filter MVP matrix from a
 * view-projection matrix and a Transform. CreateFilterMvpMatrix copies the managed float array
 * into a new Java array, calls the Java static method, and copies the returned Java array into a
 * new managed one. Afterwards the Java input array is copied back into the caller's vpMatrix, so
 * any change the Java method made to its input shows up there. The parameterless constructor makes
 * a Java instance, though the static method needs none.
 */
using Android.Runtime;
using System;
using System.Diagnostics.CodeAnalysis;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Util
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.filter.util']/class[@name='GlFilterUtil']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/filter/util/GlFilterUtil", DoNotGenerateAcw=true)]
	public partial class GlFilterUtil : global::Java.Lang.Object {

		/// <summary>
		/// JNI class reference of GlFilterUtil, taken from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this table makes inherited members resolve against the Java GlFilterUtil
		/// class.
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
		/// subclass.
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
		/// Wraps an existing Java object; transfer decides who owns javaReference.
		/// </summary>
		protected GlFilterUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Every id used below is resolved against this JNI class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/filter/util/GlFilterUtil", typeof (GlFilterUtil));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.util']/class[@name='GlFilterUtil']/constructor[@name='GlFilterUtil' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe GlFilterUtil () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creating a second Java object when the Java side already built this one.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// The constructor takes no arguments, so null stands for the argument array.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.util']/class[@name='GlFilterUtil']/method[@name='createFilterMvpMatrix' and count(parameter)=2 and parameter[1][@type='float[]'] and parameter[2][@type='com.solrolin.android.litr.filter.Transform']]"
		[Register ("createFilterMvpMatrix", "([FLcom/solrolin/android/litr/filter/Transform;)[F", "")]
		public static unsafe float[] CreateFilterMvpMatrix (float[] vpMatrix, global::Xam.Plugin.SolroLin.LiTr.Filter.Transform? transform)
		{
			// Copies vpMatrix into a new Java float array; the call then works on that copy, not
			// on the managed array.
			var native_vpMatrix = JNIEnv.NewArray (vpMatrix);
			const string __id = "createFilterMvpMatrix.([FLcom/solrolin/android/litr/filter/Transform;)[F";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_vpMatrix);
				// A null transform becomes a Java null.
				__args [1] = new JniArgumentValue ((transform == null) ? IntPtr.Zero : ((global::Java.Lang.Object) transform).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The result is a fresh managed array copied from the Java one, not the caller's
				// vpMatrix.
				return (float[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (float));
			} finally {
				// Copies the Java array back into vpMatrix before its local reference is deleted,
				// so edits made on the Java side are kept; for a null vpMatrix there is nothing to
				// copy or free.
				if (vpMatrix != null) {
					JNIEnv.CopyArray (native_vpMatrix, vpMatrix);
					JNIEnv.DeleteLocalRef (native_vpMatrix);
				}
				// Keeps both arguments reachable until the JNI call ends, so the handle of
				// transform stays valid.
				GC.KeepAlive (vpMatrix);
				GC.KeepAlive (transform);
			}
		}

	}
}
