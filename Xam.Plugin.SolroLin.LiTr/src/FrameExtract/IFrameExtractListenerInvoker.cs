/*
 * Lets .NET code call a Java object that implements the frame-extraction listener interface, and
 * gives Java static entry points for calling into a managed listener. The constructor checks the
 * handle's Java type, then keeps a global reference to the object's own class in class_ref. The
 * four public On* methods use class_ref to look up their JNI method IDs on first call and cache
 * them. Each outgoing call turns the id string into a Java local reference, packs the arguments
 * into a stack-allocated JValue array, calls the void method and deletes the string reference. The
 * static n_* methods handle the other direction, resolving the managed listener and its arguments
 * from raw handles. The Get*Handler methods build the native-callable delegates for them lazily
 * and cache them.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract
{
	[global::Android.Runtime.Register("com/solrolin/android/litr/frameextract/FrameExtractListener", DoNotGenerateAcw = true)]
	internal class IFrameExtractListenerInvoker : global::Java.Lang.Object, IFrameExtractListener
	{
		/// <summary>
		/// _members is keyed by the listener interface's Java name, so java_class_ref is the
		/// interface class, not the class that implements it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/solrolin/android/litr/frameextract/FrameExtractListener", typeof(IFrameExtractListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Returns the per-instance class_ref, which is the object's concrete Java class,
			// unlike java_class_ref, which is the interface.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for handle; transfer says whether the caller's reference is
		/// handed over.
		/// </summary>
		public static IFrameExtractListener GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IFrameExtractListener>(handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle whose object does not implement the
		/// interface fails at once with an InvalidCastException that names its real class.
		/// </summary>
		static IntPtr Validate(IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
				throw new InvalidCastException("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance(handle) + "' to type 'com.solrolin.android.litr.frameextract.FrameExtractListener'.");
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference before the base dispose runs. Setting the field to
		/// zero makes a second Dispose skip the delete.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef(this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose(disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that is valid only during this call. It is
		/// promoted to a global reference kept in class_ref for later method-ID lookups, and the
		/// local one is freed at once.
		/// </summary>
		public IFrameExtractListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass(((global::Java.Lang.Object)this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef(local_ref);
			JNIEnv.DeleteLocalRef(local_ref);
		}

		static Delegate cb_onCancelled_Ljava_lang_String_J;

		/// <summary>
		/// The delegate is built on the first request and cached in the static field, so later
		/// requests get the same instance.
		/// </summary>
		static Delegate GetOnCancelled_Ljava_lang_String_JHandler()
		{
			if (cb_onCancelled_Ljava_lang_String_J == null)
				cb_onCancelled_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate((Delegate)new _JniMarshal_PPLJ_V(n_OnCancelled_Ljava_lang_String_J));
			return cb_onCancelled_Ljava_lang_String_J;
		}

		/// <summary>
		/// Entry point for Java calling onCancelled on a managed listener. native__this is resolved
		/// to its managed peer and native_id to a .NET string, and neither reference is taken over
		/// (DoNotTransfer). The call is then forwarded to the managed OnCancelled.
		/// </summary>
		static void n_OnCancelled_Ljava_lang_String_J(IntPtr jnienv, IntPtr native__this, IntPtr native_id, long timestampUs)
		{
			var __this = global::Java.Lang.Object.GetObject<IFrameExtractListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var id = JNIEnv.GetString(native_id, JniHandleOwnership.DoNotTransfer);
			__this.OnCancelled(id, timestampUs);
		}

		IntPtr id_onCancelled_Ljava_lang_String_J;

		/// <summary>
		/// The method ID is looked up on class_ref once and cached per instance; IntPtr.Zero means
		/// it has not been looked up yet. The Java string made from id is a local reference created
		/// here, so it is deleted after the call.
		/// </summary>
		public unsafe void OnCancelled(string id, long timestampUs)
		{
			if (id_onCancelled_Ljava_lang_String_J == IntPtr.Zero)
				id_onCancelled_Ljava_lang_String_J = JNIEnv.GetMethodID(class_ref, "onCancelled", "(Ljava/lang/String;J)V");
			IntPtr native_id = JNIEnv.NewString(id);
			JValue* __args = stackalloc JValue[2];
			__args[0] = new JValue(native_id);
			__args[1] = new JValue(timestampUs);
			JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onCancelled_Ljava_lang_String_J, __args);
			JNIEnv.DeleteLocalRef(native_id);
		}

		static Delegate cb_onError_Ljava_lang_String_JLjava_lang_Throwable_;

		static Delegate GetOnError_Ljava_lang_String_JLjava_lang_Throwable_Handler()
		{
			if (cb_onError_Ljava_lang_String_JLjava_lang_Throwable_ == null)
				cb_onError_Ljava_lang_String_JLjava_lang_Throwable_ = JNINativeWrapper.CreateDelegate((Delegate)new _JniMarshal_PPLJL_V(n_OnError_Ljava_lang_String_JLjava_lang_Throwable_));
			return cb_onError_Ljava_lang_String_JLjava_lang_Throwable_;
		}

		/// <summary>
		/// Works like the cancelled entry point, and also resolves native_cause to a managed
		/// Throwable without taking over the Java reference.
		/// </summary>
		static void n_OnError_Ljava_lang_String_JLjava_lang_Throwable_(IntPtr jnienv, IntPtr native__this, IntPtr native_id, long timestampUs, IntPtr native_cause)
		{
			var __this = global::Java.Lang.Object.GetObject<IFrameExtractListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var id = JNIEnv.GetString(native_id, JniHandleOwnership.DoNotTransfer);
			var cause = global::Java.Lang.Object.GetObject<global::Java.Lang.Throwable>(native_cause, JniHandleOwnership.DoNotTransfer);
			__this.OnError(id, timestampUs, cause);
		}

		IntPtr id_onError_Ljava_lang_String_JLjava_lang_Throwable_;

		public unsafe void OnError(string id, long timestampUs, Java.Lang.Throwable cause)
		{
			if (id_onError_Ljava_lang_String_JLjava_lang_Throwable_ == IntPtr.Zero)
				id_onError_Ljava_lang_String_JLjava_lang_Throwable_ = JNIEnv.GetMethodID(class_ref, "onError", "(Ljava/lang/String;JLjava/lang/Throwable;)V");
			IntPtr native_id = JNIEnv.NewString(id);
			JValue* __args = stackalloc JValue[3];
			__args[0] = new JValue(native_id);
			__args[1] = new JValue(timestampUs);
			// A null cause is passed to Java as a null reference (IntPtr.Zero). A non-null cause's
			// handle is only borrowed and is not deleted after the call.
			__args[2] = new JValue((cause == null) ? IntPtr.Zero : ((global::Java.Lang.Object)cause).Handle);
			JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onError_Ljava_lang_String_JLjava_lang_Throwable_, __args);
			JNIEnv.DeleteLocalRef(native_id);
		}

		static Delegate cb_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_;

		static Delegate GetOnExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_Handler()
		{
			if (cb_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_ == null)
				cb_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate((Delegate)new _JniMarshal_PPLJL_V(n_OnExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_));
			return cb_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_;
		}

		/// <summary>
		/// The bitmap handle is resolved to its managed peer with DoNotTransfer, so the Java side
		/// keeps ownership of its reference.
		/// </summary>
		static void n_OnExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_(IntPtr jnienv, IntPtr native__this, IntPtr native_id, long timestampUs, IntPtr native_bitmap)
		{
			var __this = global::Java.Lang.Object.GetObject<IFrameExtractListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var id = JNIEnv.GetString(native_id, JniHandleOwnership.DoNotTransfer);
			var bitmap = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap>(native_bitmap, JniHandleOwnership.DoNotTransfer);
			__this.OnExtracted(id, timestampUs, bitmap);
		}

		IntPtr id_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_;

		/// <summary>
		/// Follows the same lookup-and-call pattern as OnError, with the bitmap in the third slot.
		/// The signature string must match the Java method exactly, or GetMethodID finds no method.
		/// </summary>
		public unsafe void OnExtracted(string id, long timestampUs, Android.Graphics.Bitmap bitmap)
		{
			if (id_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_ == IntPtr.Zero)
				id_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_ = JNIEnv.GetMethodID(class_ref, "onExtracted", "(Ljava/lang/String;JLandroid/graphics/Bitmap;)V");
			IntPtr native_id = JNIEnv.NewString(id);
			JValue* __args = stackalloc JValue[3];
			__args[0] = new JValue(native_id);
			__args[1] = new JValue(timestampUs);
			__args[2] = new JValue((bitmap == null) ? IntPtr.Zero : ((global::Java.Lang.Object)bitmap).Handle);
			JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_, __args);
			JNIEnv.DeleteLocalRef(native_id);
		}

		static Delegate cb_onStarted_Ljava_lang_String_J;

		static Delegate GetOnStarted_Ljava_lang_String_JHandler()
		{
			if (cb_onStarted_Ljava_lang_String_J == null)
				cb_onStarted_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate((Delegate)new _JniMarshal_PPLJ_V(n_OnStarted_Ljava_lang_String_J));
			return cb_onStarted_Ljava_lang_String_J;
		}

		/// <summary>
		/// Java-to-.NET path for onStarted, resolved the same way as the cancelled callback.
		/// </summary>
		static void n_OnStarted_Ljava_lang_String_J(IntPtr jnienv, IntPtr native__this, IntPtr native_id, long timestampUs)
		{
			var __this = global::Java.Lang.Object.GetObject<IFrameExtractListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var id = JNIEnv.GetString(native_id, JniHandleOwnership.DoNotTransfer);
			__this.OnStarted(id, timestampUs);
		}

		IntPtr id_onStarted_Ljava_lang_String_J;

		/// <summary>
		/// Same two-argument marshalling as OnCancelled, but it looks up and calls onStarted.
		/// </summary>
		public unsafe void OnStarted(string id, long timestampUs)
		{
			if (id_onStarted_Ljava_lang_String_J == IntPtr.Zero)
				id_onStarted_Ljava_lang_String_J = JNIEnv.GetMethodID(class_ref, "onStarted", "(Ljava/lang/String;J)V");
			IntPtr native_id = JNIEnv.NewString(id);
			JValue* __args = stackalloc JValue[2];
			__args[0] = new JValue(native_id);
			__args[1] = new JValue(timestampUs);
			JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onStarted_Ljava_lang_String_J, __args);
			JNIEnv.DeleteLocalRef(native_id);
		}
	}
}
