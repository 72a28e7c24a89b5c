/*
 * Managed peer for the library's view hierarchy checker, exposing one bound Java method: a
 * true-or-false test on two views. Each call marshals both views to JNI handles, invokes this
 * class's Java code directly and keeps the managed views alive until it returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.Viewocclusion {
	/// <summary>
	/// The library's own ViewHierarchyChecker, given to SensitiveViewsFinderImpl.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/ViewHierarchyCheckerImpl", DoNotGenerateAcw=true)]
	public sealed class ViewHierarchyCheckerImpl : global::Java.Lang.Object, global::Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyChecker {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/ViewHierarchyCheckerImpl", typeof (ViewHierarchyCheckerImpl));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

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

		internal ViewHierarchyCheckerImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='ViewHierarchyCheckerImpl']/method[@name='a' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='android.view.View']]"
		[Register ("a", "(Landroid/view/View;Landroid/view/View;)Z", "")]
		public unsafe bool A (global::Android.Views.View? p0, global::Android.Views.View? p1)
		{
			// Method name plus JNI signature; the member table uses this key to find and cache the
			// Java method ID, so it must match the Register attribute exactly.
			const string __id = "a.(Landroid/view/View;Landroid/view/View;)Z";
			try {
				// Two argument slots on the stack, with no heap allocation; they are valid only
				// for the duration of this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null view becomes IntPtr.Zero, which Java receives as null; otherwise the
				// peer's current JNI handle is passed.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// Nonvirtual, so this class's own Java implementation runs and no override is
				// consulted; the Java boolean comes back as a bool.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
			} finally {
				// Keeps both views from being collected while Java still uses their raw handles;
				// because this runs in finally, it holds even when the call throws.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}
	}
}
