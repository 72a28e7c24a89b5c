/*
 * Binds the Java occlusion-checker interface and one concrete Java class that implements it.
 * IOccludedViewCheckerInvoker wraps any Java object seen through the interface. It looks up method
 * IDs lazily on that object's own runtime class and calls them virtually. It also supplies static
 * callbacks that let Java call into managed implementations of the interface.
 * OccludedViewCheckerImpl wraps the concrete class and calls its two overloads of a non-virtually
 * through the shared peer cache. Lists of CaldeTraOccludeView become Java lists for the duration
 * of the call, and their local references are freed afterwards.
 */
#pragma warning disable 1591
#nullable restore

using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenaction.Views.Occlusion {
	/// <summary>
	/// Used when a Java reference typed as the interface has no managed peer yet; the runtime wraps
	/// it in this invoker.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenaction/views/occlusion/OccludedViewChecker", DoNotGenerateAcw=true)]
	internal class IOccludedViewCheckerInvoker : global::Java.Lang.Object, global::Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewChecker {
		/// <summary>
		/// Keyed to the interface. java_class_ref below therefore refers to the interface and is
		/// used only in Validate.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenaction/views/occlusion/OccludedViewChecker", typeof (IOccludedViewCheckerInvoker));

		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Returns the wrapped object's concrete class, not the interface, for the runtime's
			// dispatch checks.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the runtime class of the wrapped object. It is created in the
		/// constructor, freed in Dispose, and used for the method-ID lookups.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the existing managed peer for the handle, or creates one.
		/// </summary>
		public static global::Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewChecker? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewChecker?> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, before the wrapper takes ownership. A handle to
		/// an object that does not implement the interface therefore throws InvalidCastException
		/// before anything is created.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.caldetra.screenaction.views.occlusion.OccludedViewChecker"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete means a second Dispose does not delete the same
			// global reference again.
			if (class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOccludedViewCheckerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which only lasts until the current JNI
			// frame ends.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// Promoted to a global reference so it stays valid for the invoker's whole lifetime;
			// the local reference is then freed.
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_a_Landroid_view_View_;
		/// <summary>
		/// Builds the native-callable delegate on the first request and reuses it after that. The
		/// runtime registers it so Java can reach a on managed implementations.
		/// </summary>
		static Delegate GetA_Landroid_view_View_Handler ()
		{
			if (cb_a_Landroid_view_View_ == null)
				cb_a_Landroid_view_View_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_A_Landroid_view_View_));
			return cb_a_Landroid_view_View_;
		}

		/// <summary>
		/// Called from Java: it finds the managed peer for this and the View argument. It uses
		/// DoNotTransfer because Java still owns both references.
		/// </summary>
		static bool n_A_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewChecker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this!.A (p0);
		}

		IntPtr id_a_Landroid_view_View_;
		public unsafe bool A (global::Android.Views.View? p0)
		{
			// The method ID is looked up once per invoker instance, against the object's concrete
			// class.
			if (id_a_Landroid_view_View_ == IntPtr.Zero)
				id_a_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "a", "(Landroid/view/View;)Z");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			// CallBooleanMethod dispatches virtually, so the implementing class's own a runs.
			return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_a_Landroid_view_View_, __args);
		}

		static Delegate? cb_a_Ljava_util_List_;
		/// <summary>
		/// Same lazy creation as above, for the List overload that returns void.
		/// </summary>
		static Delegate GetA_Ljava_util_List_Handler ()
		{
			if (cb_a_Ljava_util_List_ == null)
				cb_a_Ljava_util_List_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_A_Ljava_util_List_));
			return cb_a_Ljava_util_List_;
		}

		static void n_A_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewChecker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming Java list is converted to a managed IList without taking ownership of
			// Java's reference.
			var p0 = JavaList<global::Com.Caldetra.Screenaction.Models.CaldeTraOccludeView>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this!.A (p0);
		}

		IntPtr id_a_Ljava_util_List_;
		public unsafe void A (global::System.Collections.Generic.IList<global::Com.Caldetra.Screenaction.Models.CaldeTraOccludeView?>? p0)
		{
			if (id_a_Ljava_util_List_ == IntPtr.Zero)
				id_a_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "a", "(Ljava/util/List;)V");
			// The managed list becomes a Java list held by a local reference, which is deleted
			// once the void call returns.
			IntPtr native_p0 = JavaList<global::Com.Caldetra.Screenaction.Models.CaldeTraOccludeView>.ToLocalJniHandle (p0);
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_a_Ljava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

	}

	[global::Android.Runtime.Register ("com/caldetra/screenaction/views/occlusion/OccludedViewCheckerImpl", DoNotGenerateAcw=true)]
	public sealed class OccludedViewCheckerImpl : global::Java.Lang.Object, global::Com.Caldetra.Screenaction.Views.Occlusion.IOccludedViewChecker {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenaction/views/occlusion/OccludedViewCheckerImpl", typeof (OccludedViewCheckerImpl));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference of this class; transfer says who owns it.
		/// </summary>
		internal OccludedViewCheckerImpl (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe OccludedViewCheckerImpl () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Already attached by the runtime, so no new Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			// Passes GetType() and sets the handle before the Java constructor runs, in the same
			// order as in Connectivity.
			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		[global::Android.Runtime.Register ("a", "(Landroid/view/View;)Z", "")]
		public unsafe bool A (global::Android.Views.View? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// A non-virtual call runs exactly this class's a; the class is sealed, so no
				// managed override can exist.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("a.(Landroid/view/View;)Z", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("a", "(Ljava/util/List;)V", "")]
		public unsafe void A (global::System.Collections.Generic.IList<global::Com.Caldetra.Screenaction.Models.CaldeTraOccludeView?>? p0)
		{
			// The list becomes a Java list held by a local reference, freed in finally even if the
			// Java call throws.
			IntPtr native_p0 = JavaList<global::Com.Caldetra.Screenaction.Models.CaldeTraOccludeView>.ToLocalJniHandle (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				// Same non-virtual dispatch as the View overload; the signature string selects the
				// List overload of a.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("a.(Ljava/util/List;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
