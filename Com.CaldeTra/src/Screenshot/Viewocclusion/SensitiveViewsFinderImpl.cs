/*
 * Wraps a sealed Java class whose constructor takes a ViewHierarchyCheckerImpl and whose
 * overloaded a methods accept views, view roots, strings and lists, and return result objects or
 * lists. Each method converts its arguments to JNI values, creating local references for strings
 * and lists. It then calls the Java method nonvirtually through the shared _members table and
 * wraps the returned reference in a managed object that takes ownership of it. Finally blocks
 * release the temporary local references and keep managed arguments alive until the Java call has
 * returned, even when it throws.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.Viewocclusion
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']"
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/SensitiveViewsFinderImpl", DoNotGenerateAcw=true)]
	public sealed partial class SensitiveViewsFinderImpl : global::Java.Lang.Object, global::Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsFinder {

		/// <summary>
		/// One table for the type: the constructor and every A resolve their Java members through
		/// it by name and descriptor strings.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/SensitiveViewsFinderImpl", typeof (SensitiveViewsFinderImpl));
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance from its handle; transfer decides who owns the
		/// reference.
		/// </summary>
		internal SensitiveViewsFinderImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']/constructor[@name='SensitiveViewsFinderImpl' and count(parameter)=1 and parameter[1][@type='ViewHierarchyCheckerImpl']]"
		[Register (".ctor", "(Lcom/caldetra/screenshot/viewocclusion/ViewHierarchyCheckerImpl;)V", "")]
		public unsafe SensitiveViewsFinderImpl (global::Com.Caldetra.Screenshot.Viewocclusion.ViewHierarchyCheckerImpl p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null checker is passed to Java as null; no check is made here.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/caldetra/screenshot/viewocclusion/ViewHierarchyCheckerImpl;)V", ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/caldetra/screenshot/viewocclusion/ViewHierarchyCheckerImpl;)V", this, __args);
			} finally {
				// Keeps the argument's managed wrapper reachable until the Java constructor has
				// returned, so the collector cannot finalize it and release the handle in __args
				// mid-call.
				GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']/method[@name='a' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='int']]"
		[Register ("a", "(Landroid/view/View;I)Lcom/caldetra/screenshot/viewocclusion/KeyboardVisibilityCheckResult;", "")]
		public unsafe global::Com.Caldetra.Screenshot.Viewocclusion.KeyboardVisibilityCheckResult A (global::Android.Views.View p0, int p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				// The nonvirtual invocation calls this class's own Java a directly; the class is
				// sealed, so there is no managed override to route to.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("a.(Landroid/view/View;I)Lcom/caldetra/screenshot/viewocclusion/KeyboardVisibilityCheckResult;", this, __args);
				// TransferLocalRef gives the returned local reference to the
				// KeyboardVisibilityCheckResult wrapper, whose A and B then read the Java fields
				// live.
				return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.KeyboardVisibilityCheckResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']/method[@name='a' and count(parameter)=4 and parameter[1][@type='android.view.View'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.util.List&lt;com.caldetra.screenaction.models.ScreenView&gt;'] and parameter[4][@type='boolean']]"
		[Register ("a", "(Landroid/view/View;Ljava/lang/String;Ljava/util/List;Z)Lcom/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult;", "")]
		public unsafe global::Com.Caldetra.Screenshot.Viewocclusion.SensitiveViewsFinderResult A (global::Android.Views.View p0, string? p1, global::System.Collections.IList? p2, bool p3)
		{
			// Both conversions create local references before the try, and the finally deletes
			// them whether the call returns or throws.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = global::Android.Runtime.JavaList.ToLocalJniHandle (p2);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (native_p2);
				// The bool goes across as a JNI boolean in the last slot; the four slots follow
				// the descriptor's parameter order.
				__args [3] = new JniArgumentValue (p3);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("a.(Landroid/view/View;Ljava/lang/String;Ljava/util/List;Z)Lcom/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.SensitiveViewsFinderResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
				GC.KeepAlive (p0);
				GC.KeepAlive (p2);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']/method[@name='a' and count(parameter)=4 and parameter[1][@type='android.view.ViewGroup'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.util.List&lt;com.caldetra.screenaction.models.ScreenView&gt;'] and parameter[4][@type='boolean']]"
		[Register ("a", "(Landroid/view/ViewGroup;Ljava/lang/String;Ljava/util/List;Z)Lcom/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult;", "")]
		public unsafe global::Com.Caldetra.Screenshot.Viewocclusion.SensitiveViewsFinderResult A (global::Android.Views.ViewGroup p0, string? p1, global::System.Collections.IList? p2, bool p3)
		{
			// Same as the View overload, but bound to the ViewGroup descriptor. C# picks this
			// overload when the first argument's static type is ViewGroup, so a ViewGroup held in
			// a View variable goes to the other Java method.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = global::Android.Runtime.JavaList.ToLocalJniHandle (p2);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (native_p2);
				__args [3] = new JniArgumentValue (p3);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("a.(Landroid/view/ViewGroup;Ljava/lang/String;Ljava/util/List;Z)Lcom/caldetra/screenshot/viewocclusion/SensitiveViewsFinderResult;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.SensitiveViewsFinderResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
				GC.KeepAlive (p0);
				GC.KeepAlive (p2);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']/method[@name='a' and count(parameter)=2 and parameter[1][@type='com.caldetra.screenaction.models.ViewRootData'] and parameter[2][@type='java.util.List&lt;com.caldetra.screenshot.viewocclusion.SensitiveViewDetector&gt;']]"
		[Register ("a", "(Lcom/caldetra/screenaction/models/ViewRootData;Ljava/util/List;)Ljava/util/ArrayList;", "")]
		public unsafe global::System.Collections.IList? A (global::Com.Caldetra.Screenaction.Models.ViewRootData p0, global::System.Collections.IList? p1)
		{
			// Only the list needs a local reference; the ViewRootData argument is already a Java
			// peer, and its handle is passed as it is.
			IntPtr native_p1 = global::Android.Runtime.JavaList.ToLocalJniHandle (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
				__args [1] = new JniArgumentValue (native_p1);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("a.(Lcom/caldetra/screenaction/models/ViewRootData;Ljava/util/List;)Ljava/util/ArrayList;", this, __args);
				// The returned Java ArrayList is presented through a managed IList wrapper that
				// owns the returned reference.
				return global::Android.Runtime.JavaList.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				GC.KeepAlive (p0);
				// Both arguments stay reachable until after the call, because only their handles
				// were passed to Java.
				GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='SensitiveViewsFinderImpl']/method[@name='a' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList&lt;com.caldetra.screenaction.models.ScreenView&gt;']]"
		[Register ("a", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;", "")]
		public unsafe global::System.Collections.IList? A (global::System.Collections.IList? p0)
		{
			// The managed parameter is a plain IList; ToLocalJniHandle turns it into the Java list
			// reference that fills the single argument slot.
			IntPtr native_p0 = global::Android.Runtime.JavaList.ToLocalJniHandle (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("a.(Ljava/util/ArrayList;)Ljava/util/ArrayList;", this, __args);
				// A null result from Java comes back as a null IList, which the nullable return
				// type allows.
				return global::Android.Runtime.JavaList.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The argument list's local reference is released even if the Java call throws.
				JNIEnv.DeleteLocalRef (native_p0);
				GC.KeepAlive (p0);
			}
		}

	}
}
