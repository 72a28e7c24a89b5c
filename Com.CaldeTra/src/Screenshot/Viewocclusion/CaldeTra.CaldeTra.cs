/*
 * Wraps Java objects that implement three interfaces so managed code can call them, and routes
 * calls coming from Java back to managed implementations. Each invoker checks a raw handle with
 * Validate before the base constructor adopts it. It then pins the object's runtime class in
 * class_ref as a global reference, which Dispose releases. Outgoing calls look up a JNI method ID
 * against class_ref on first use, pack their arguments into a stack buffer and call through
 * JNIEnv. Incoming calls enter through the static n_ methods, which rebuild managed peers from the
 * raw handles and forward to the interface's A.
 */
using System;
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Viewocclusion {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/interface[@name='SensitiveViewsOcclusion']"
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/SensitiveViewsOcclusion", DoNotGenerateAcw=true)]
	internal partial class ISensitiveViewsOcclusionInvoker : global::Java.Lang.Object, global::Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusion {
		/// <summary>
		/// Holds one table per type that binds the Java class name to this managed type;
		/// java_class_ref, JniPeerMembers and ThresholdType all read from it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/SensitiveViewsOcclusion", typeof (ISensitiveViewsOcclusionInvoker));

		static IntPtr java_class_ref {
			// Returns the declared interface class, which Validate uses; unlike class_ref, it is
			// static and is not the wrapped object's concrete class.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			// Returns the per-instance concrete class rather than the interface, so type checks
			// start from the object's actual Java class.
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's class, set in the constructor and zeroed in
		/// Dispose; IntPtr.Zero means no reference is held.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the existing or a new managed wrapper for the handle; transfer says whether
		/// ownership of the JNI reference passes to that wrapper.
		/// </summary>
		public static global::Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusion GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusion> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Runs before the base constructor adopts the handle, so a handle whose object does
			// not implement the interface throws InvalidCastException naming its actual Java
			// class, and no wrapper is created.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.caldetra.screenshot.viewocclusion.SensitiveViewsOcclusion"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Guards against a second Dispose: the reference is deleted once, then the field is
			// zeroed so later calls skip the delete.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The global class reference is released before the base class tears down the object
			// handle.
			base.Dispose (disposing);
		}

		public ISensitiveViewsOcclusionInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is valid only in the current JNI
			// frame. Promoting it to a global reference lets A use it on later calls, and the
			// local reference is released at once so it does not accumulate.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_a_Landroid_graphics_Canvas_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetA_Landroid_graphics_Canvas_Ljava_util_List_Handler ()
		{
			// Built on the first call and kept in the static field, so later calls get the same
			// instance. The cast fixes the delegate type to four IntPtr parameters and no return
			// value, matching n_A's signature.
			if (cb_a_Landroid_graphics_Canvas_Ljava_util_List_ == null)
				cb_a_Landroid_graphics_Canvas_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_A_Landroid_graphics_Canvas_Ljava_util_List_);
			return cb_a_Landroid_graphics_Canvas_Ljava_util_List_;
		}

		static void n_A_Landroid_graphics_Canvas_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Entered from Java: jnienv is the calling thread's environment and native__this is
			// the receiving object. DoNotTransfer leaves each JNI reference owned by the caller,
			// so these wrappers must not delete them.
			global::Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusion __this = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.ISensitiveViewsOcclusion> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Graphics.Canvas? p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// JavaList.FromJniHandle presents the incoming Java list through a managed IList
			// wrapper.
			global::System.Collections.IList? p1 = global::Android.Runtime.JavaList.FromJniHandle (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// The ! operators only silence nullability warnings and do no runtime check, so a null
			// Java argument reaches the implementation's A as null.
			__this.A (p0!, p1!);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached JNI method ID for a(Canvas, List) on this instance's class_ref; IntPtr.Zero means
		/// it has not been looked up yet.
		/// </summary>
		IntPtr id_a_Landroid_graphics_Canvas_Ljava_util_List_;
		public unsafe void A (global::Android.Graphics.Canvas? p0, global::System.Collections.IList? p1)
		{
			if (id_a_Landroid_graphics_Canvas_Ljava_util_List_ == IntPtr.Zero)
				id_a_Landroid_graphics_Canvas_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "a", "(Landroid/graphics/Canvas;Ljava/util/List;)V");
			// The managed list becomes a JNI local reference that the Java method can receive; it
			// is deleted after the call so the local reference table does not fill.
			IntPtr native_p1 = global::Android.Runtime.JavaList.ToLocalJniHandle (p1);
			// Two slots, one per parameter in the descriptor and in declaration order; a null
			// Canvas is passed as IntPtr.Zero, which Java sees as null.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_a_Landroid_graphics_Canvas_Ljava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/interface[@name='ViewHierarchyChecker']"
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/ViewHierarchyChecker", DoNotGenerateAcw=true)]
	internal partial class IViewHierarchyCheckerInvoker : global::Java.Lang.Object, global::Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyChecker {
		/// <summary>
		/// Same invoker pattern as above, for a Java interface whose a method takes two Views and
		/// returns a boolean.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/ViewHierarchyChecker", typeof (IViewHierarchyCheckerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static global::Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyChecker GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyChecker> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.caldetra.screenshot.viewocclusion.ViewHierarchyChecker"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IViewHierarchyCheckerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_a_Landroid_view_View_Landroid_view_View_;
#pragma warning disable 0169
		static Delegate GetA_Landroid_view_View_Landroid_view_View_Handler ()
		{
			if (cb_a_Landroid_view_View_Landroid_view_View_ == null)
				cb_a_Landroid_view_View_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_Z) n_A_Landroid_view_View_Landroid_view_View_);
			return cb_a_Landroid_view_View_Landroid_view_View_;
		}

		static bool n_A_Landroid_view_View_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyChecker __this = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.IViewHierarchyChecker> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Views.View? p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Views.View? p1 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// The boolean from the managed implementation goes straight back to the Java caller;
			// either View may be null despite the ! operators.
			bool __ret = __this.A (p0!, p1!);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_a_Landroid_view_View_Landroid_view_View_;
		public unsafe bool A (global::Android.Views.View? p0, global::Android.Views.View? p1)
		{
			if (id_a_Landroid_view_View_Landroid_view_View_ == IntPtr.Zero)
				id_a_Landroid_view_View_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "a", "(Landroid/view/View;Landroid/view/View;)Z");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Both Views go across as their existing handles; no local references are created
			// here, so nothing needs deleting after the call.
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			// The descriptor ends in Z, so the call goes through CallBooleanMethod and its result
			// is returned unchanged.
			bool __ret = JNIEnv.CallBooleanMethod (Handle, id_a_Landroid_view_View_Landroid_view_View_, __args);
			return __ret;
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/interface[@name='WebViewOcclusion']"
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/WebViewOcclusion", DoNotGenerateAcw=true)]
	internal partial class IWebViewOcclusionInvoker : global::Java.Lang.Object, global::Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusion {
		/// <summary>
		/// Same invoker pattern, for a third interface with a void a method.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/WebViewOcclusion", typeof (IWebViewOcclusionInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static global::Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusion GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusion> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.caldetra.screenshot.viewocclusion.WebViewOcclusion"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IWebViewOcclusionInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Same lazily built, cached delegate. The two arguments are a Java WeakReference and an
		/// CaldeTraOccludeAllTextFields object.
		/// </summary>
		static Delegate? cb_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_;
#pragma warning disable 0169
		static Delegate GetA_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_Handler ()
		{
			if (cb_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_ == null)
				cb_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_A_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_);
			return cb_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_;
		}

		static void n_A_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusion __this = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Viewocclusion.IWebViewOcclusion> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Ref.WeakReference? p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Ref.WeakReference> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Both arguments are resolved to managed peers without taking ownership, as in the
			// other callbacks.
			global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields? p1 = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.A (p0!, p1!);
		}
#pragma warning restore 0169

		IntPtr id_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_;
		public unsafe void A (global::Java.Lang.Ref.WeakReference? p0, global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields? p1)
		{
			if (id_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_ == IntPtr.Zero)
				id_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_ = JNIEnv.GetMethodID (class_ref, "a", "(Ljava/lang/ref/WeakReference;Lcom/caldetra/screenshot/model/CaldeTraOccludeAllTextFields;)V");
			JValue* __args = stackalloc JValue [2];
			// Both arguments are already Java peers, so their handles go across directly; unlike
			// the list case, there is nothing to release afterwards.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_a_Ljava_lang_ref_WeakReference_Lcom_caldetra_screenshot_model_CaldeTraOccludeAllTextFields_, __args);
		}

	}

}
