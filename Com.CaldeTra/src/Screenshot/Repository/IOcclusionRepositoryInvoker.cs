/*
 * Lets managed code call a Java object that implements the occlusion repository through JNI, and
 * lets Java call managed implementations of the same interface back. The constructor checks the
 * handle's class and keeps a global reference to the object's runtime class. Each outgoing call
 * looks up its method ID against that class on first use, packs arguments into a stack-allocated
 * JValue array and invokes the Java method. Each n_ method runs the other way: it turns raw JNI
 * handles into managed objects and forwards to the interface member, and the matching
 * Get...Handler method caches a delegate for it in a static field. String arguments and object
 * results are local references whose lifetime each method manages explicitly.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.Repository {

	/// <summary>
	/// Binds this managed type to the Java interface name; DoNotGenerateAcw=true means no Java
	/// callable wrapper is produced for this class.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/repository/OcclusionRepository", DoNotGenerateAcw=true)]
	internal class IOcclusionRepositoryInvoker : global::Java.Lang.Object, IOcclusionRepository {
		/// <summary>
		/// Static and shared by every instance; it pairs the Java interface name with this managed
		/// type and supplies both the interface class handle and the managed peer type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/repository/OcclusionRepository", typeof (IOcclusionRepositoryInvoker));

		/// <summary>
		/// Class handle of the interface itself, used only by Validate for the type check, unlike
		/// the per-instance class_ref.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Returns the concrete runtime class of the wrapped object, held in class_ref, rather
			// than the interface class.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference owned by this instance: created in the constructor, released in
		/// Dispose, zero when none is held. Every method ID lookup below resolves against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed object for an existing Java handle; transfer states whether the
		/// caller hands its reference over.
		/// </summary>
		public static IOcclusionRepository GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IOcclusionRepository> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Validate runs as an argument to the base constructor, so a handle of the wrong Java
			// type throws before the base class takes ownership of it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.caldetra.screenshot.repository.OcclusionRepository'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The field is zeroed after deletion, so calling Dispose twice does not delete the
			// same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The class reference is freed first, then the base class releases the instance
			// handle.
			base.Dispose (disposing);
		}

		public IOcclusionRepositoryInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that is valid only until the current native
			// frame returns.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// Promoting the reference to a global one lets class_ref outlive the constructor for
			// later method ID lookups.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global copy exists.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached callback delegate, null until the handler getter is first asked for it.
		/// </summary>
		static Delegate cb_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		/// <summary>
		/// Creates the wrapped delegate on the first request and returns the same instance after
		/// that, so repeated registrations reuse it.
		/// </summary>
		static Delegate GetApplyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler ()
		{
			if (cb_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == null)
				cb_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_ApplyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_));
			return cb_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		}

		/// <summary>
		/// Entry point for calls from Java: jnienv is the JNI environment, native__this the Java
		/// object, native_occlusion the argument handle.
		/// </summary>
		static void n_ApplyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_occlusion)
		{
			// DoNotTransfer because the Java caller still owns these references; the managed
			// wrappers must not delete them.
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped the same way, so the managed implementation receives an
			// object backed by the caller's reference.
			var occlusion = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion> (native_occlusion, JniHandleOwnership.DoNotTransfer);
			__this.ApplyOcclusionFromBackend (occlusion);
		}

		/// <summary>
		/// Per-instance method ID, zero until the first call, so each invoker instance performs its
		/// own lookup once.
		/// </summary>
		IntPtr id_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		public unsafe void ApplyOcclusionFromBackend (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion)
		{
			// The descriptor names one object argument and a void return; the lookup uses
			// class_ref, so it resolves on the object's concrete class.
			if (id_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == IntPtr.Zero)
				id_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNIEnv.GetMethodID (class_ref, "applyOcclusionFromBackend", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V");
			// One JValue slot for the single argument; stackalloc keeps it on the stack for the
			// duration of the call.
			JValue* __args = stackalloc JValue [1];
			// A null occlusion becomes a zero handle, which Java receives as null; a non-null
			// value must be a Java.Lang.Object for the cast to succeed.
			__args [0] = new JValue (occlusion == null ? IntPtr.Zero : ((global::Java.Lang.Object) occlusion).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_applyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_, __args);
		}

		/// <summary>
		/// The SDK variant repeats the backend pattern with its own cached delegate and method ID.
		/// </summary>
		static Delegate cb_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		static Delegate GetApplyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler ()
		{
			if (cb_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == null)
				cb_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_ApplyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_));
			return cb_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		}

		/// <summary>
		/// Java-to-managed bridge for applyOcclusionFromSDK; both references stay owned by the Java
		/// caller.
		/// </summary>
		static void n_ApplyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_occlusion)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var occlusion = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion> (native_occlusion, JniHandleOwnership.DoNotTransfer);
			__this.ApplyOcclusionFromSDK (occlusion);
		}

		IntPtr id_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		public unsafe void ApplyOcclusionFromSDK (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion)
		{
			// Resolved once per instance against the descriptor taking one occlusion object and
			// returning void.
			if (id_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == IntPtr.Zero)
				id_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNIEnv.GetMethodID (class_ref, "applyOcclusionFromSDK", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (occlusion == null ? IntPtr.Zero : ((global::Java.Lang.Object) occlusion).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_applyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_, __args);
		}

		/// <summary>
		/// Delegate cache for the string-to-object callback, built with the PPL_L signature: two
		/// pointers plus one object argument, returning an object handle.
		/// </summary>
		static Delegate cb_getOccludeAllTextFields_Ljava_lang_String_;
		static Delegate GetGetOccludeAllTextFields_Ljava_lang_String_Handler ()
		{
			if (cb_getOccludeAllTextFields_Ljava_lang_String_ == null)
				cb_getOccludeAllTextFields_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_GetOccludeAllTextFields_Ljava_lang_String_));
			return cb_getOccludeAllTextFields_Ljava_lang_String_;
		}

		/// <summary>
		/// Java passes the screen as a string handle and expects an object handle back.
		/// </summary>
		static IntPtr n_GetOccludeAllTextFields_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_screen)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string into a managed string while leaving the reference with the
			// caller.
			var screen = JNIEnv.GetString (native_screen, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a fresh local reference for the managed result, which
			// Java then owns.
			return JNIEnv.ToLocalJniHandle (__this.GetOccludeAllTextFields (screen));
		}

		IntPtr id_getOccludeAllTextFields_Ljava_lang_String_;
		/// <summary>
		/// Sends the screen name to Java and wraps the returned text-field occlusion settings as a
		/// managed object.
		/// </summary>
		public unsafe global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields GetOccludeAllTextFields (string screen)
		{
			if (id_getOccludeAllTextFields_Ljava_lang_String_ == IntPtr.Zero)
				id_getOccludeAllTextFields_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getOccludeAllTextFields", "(Ljava/lang/String;)Lcom/caldetra/screenshot/model/CaldeTraOccludeAllTextFields;");
			// NewString creates a local reference that this method must free itself.
			IntPtr native_screen = JNIEnv.NewString (screen);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_screen);
			// TransferLocalRef hands the returned local reference to the wrapper, so no separate
			// delete is needed for the result.
			var __ret = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getOccludeAllTextFields_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// Freed only after the call has returned; deleting it earlier would pass a dead
			// reference. Freeing it here also stops repeated calls from filling the local
			// reference table before the native frame ends.
			JNIEnv.DeleteLocalRef (native_screen);
			return __ret;
		}

		static Delegate cb_getOcclusion_Ljava_lang_String_;
		static Delegate GetGetOcclusion_Ljava_lang_String_Handler ()
		{
			if (cb_getOcclusion_Ljava_lang_String_ == null)
				cb_getOcclusion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_GetOcclusion_Ljava_lang_String_));
			return cb_getOcclusion_Ljava_lang_String_;
		}

		/// <summary>
		/// Same string-in, object-out bridge as above, forwarding to GetOcclusion.
		/// </summary>
		static IntPtr n_GetOcclusion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_screen)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var screen = JNIEnv.GetString (native_screen, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetOcclusion (screen));
		}

		IntPtr id_getOcclusion_Ljava_lang_String_;
		/// <summary>
		/// Looks up the occlusion for a screen name in the Java object; the call sequence matches
		/// GetOccludeAllTextFields.
		/// </summary>
		public unsafe global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion GetOcclusion (string screen)
		{
			if (id_getOcclusion_Ljava_lang_String_ == IntPtr.Zero)
				id_getOcclusion_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getOcclusion", "(Ljava/lang/String;)Lcom/caldetra/screenshot/model/CaldeTraOcclusion;");
			IntPtr native_screen = JNIEnv.NewString (screen);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_screen);
			// The result is wrapped as the occlusion interface and takes over the returned local
			// reference.
			var __ret = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getOcclusion_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_screen);
			return __ret;
		}

		/// <summary>
		/// The callback has no argument beyond the receiver, hence the PP_V signature: two pointers
		/// and a void return.
		/// </summary>
		static Delegate cb_removeAllOcclusionsFromBackend;
		static Delegate GetRemoveAllOcclusionsFromBackendHandler ()
		{
			if (cb_removeAllOcclusionsFromBackend == null)
				cb_removeAllOcclusionsFromBackend = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_RemoveAllOcclusionsFromBackend));
			return cb_removeAllOcclusionsFromBackend;
		}

		/// <summary>
		/// Only the receiver is wrapped, since the Java method takes no parameters.
		/// </summary>
		static void n_RemoveAllOcclusionsFromBackend (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveAllOcclusionsFromBackend ();
		}

		IntPtr id_removeAllOcclusionsFromBackend;
		/// <summary>
		/// Needs no argument array and no unsafe context, because nothing is marshaled besides the
		/// receiver.
		/// </summary>
		public void RemoveAllOcclusionsFromBackend ()
		{
			if (id_removeAllOcclusionsFromBackend == IntPtr.Zero)
				id_removeAllOcclusionsFromBackend = JNIEnv.GetMethodID (class_ref, "removeAllOcclusionsFromBackend", "()V");
			// Calls the method with the ()V descriptor: no arguments and a void return.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeAllOcclusionsFromBackend);
		}

		/// <summary>
		/// Backend removal follows the same one-argument void pattern as the apply methods.
		/// </summary>
		static Delegate cb_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		static Delegate GetRemoveOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler ()
		{
			if (cb_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == null)
				cb_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_RemoveOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_));
			return cb_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		}

		/// <summary>
		/// Forwards a Java removal call to the managed implementation without taking ownership of
		/// either reference.
		/// </summary>
		static void n_RemoveOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_occlusion)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var occlusion = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion> (native_occlusion, JniHandleOwnership.DoNotTransfer);
			__this.RemoveOcclusionFromBackend (occlusion);
		}

		IntPtr id_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		/// <summary>
		/// Removes one occlusion on the Java side; a null argument reaches Java as null.
		/// </summary>
		public unsafe void RemoveOcclusionFromBackend (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion)
		{
			if (id_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == IntPtr.Zero)
				id_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNIEnv.GetMethodID (class_ref, "removeOcclusionFromBackend", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V");
			JValue* __args = stackalloc JValue [1];
			// The argument conversion mirrors the apply methods, so the same non-null type
			// requirement holds here.
			__args [0] = new JValue (occlusion == null ? IntPtr.Zero : ((global::Java.Lang.Object) occlusion).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_, __args);
		}

		/// <summary>
		/// Delegate cache for the SDK removal callback.
		/// </summary>
		static Delegate cb_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		static Delegate GetRemoveOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler ()
		{
			if (cb_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == null)
				cb_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_RemoveOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_));
			return cb_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		}

		/// <summary>
		/// Java-to-managed bridge for removeOcclusionFromSDK.
		/// </summary>
		static void n_RemoveOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_occlusion)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var occlusion = global::Java.Lang.Object.GetObject<global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion> (native_occlusion, JniHandleOwnership.DoNotTransfer);
			__this.RemoveOcclusionFromSDK (occlusion);
		}

		IntPtr id_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_;
		/// <summary>
		/// Method ID resolved once against the same one-object, void-return descriptor.
		/// </summary>
		public unsafe void RemoveOcclusionFromSDK (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion)
		{
			if (id_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ == IntPtr.Zero)
				id_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_ = JNIEnv.GetMethodID (class_ref, "removeOcclusionFromSDK", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (occlusion == null ? IntPtr.Zero : ((global::Java.Lang.Object) occlusion).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_, __args);
		}

		/// <summary>
		/// The PPL_Z signature marks a boolean return, matching Z in the JNI descriptor.
		/// </summary>
		static Delegate cb_shouldOcclude_Ljava_lang_String_;
		static Delegate GetShouldOcclude_Ljava_lang_String_Handler ()
		{
			if (cb_shouldOcclude_Ljava_lang_String_ == null)
				cb_shouldOcclude_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_ShouldOcclude_Ljava_lang_String_));
			return cb_shouldOcclude_Ljava_lang_String_;
		}

		/// <summary>
		/// The managed bool result goes straight back to Java as a JNI boolean; no reference is
		/// created.
		/// </summary>
		static bool n_ShouldOcclude_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_screen)
		{
			var __this = global::Java.Lang.Object.GetObject<IOcclusionRepository> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var screen = JNIEnv.GetString (native_screen, JniHandleOwnership.DoNotTransfer);
			// The converted screen string is passed unchanged to the managed implementation.
			return __this.ShouldOcclude (screen);
		}

		IntPtr id_shouldOcclude_Ljava_lang_String_;
		/// <summary>
		/// Asks the Java object whether the named screen should be occluded.
		/// </summary>
		public unsafe bool ShouldOcclude (string screen)
		{
			if (id_shouldOcclude_Ljava_lang_String_ == IntPtr.Zero)
				id_shouldOcclude_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "shouldOcclude", "(Ljava/lang/String;)Z");
			// Local string reference, released after the call below.
			IntPtr native_screen = JNIEnv.NewString (screen);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_screen);
			// A primitive result, so unlike the object-returning methods there is no returned
			// reference to take over or release.
			var __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_shouldOcclude_Ljava_lang_String_, __args);
			// Only the argument reference needs freeing before returning the boolean.
			JNIEnv.DeleteLocalRef (native_screen);
			return __ret;
		}
	}
}
