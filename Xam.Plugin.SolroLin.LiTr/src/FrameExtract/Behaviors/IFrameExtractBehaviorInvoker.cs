/*
 * Provides managed wrappers for Java objects that implement the frame-extract behavior interface
 * and the frame-listener interface, so that a Java instance passed to .NET can be used through the
 * C# interface. At construction, each invoker checks that the handle is an instance of the Java
 * interface, keeps a global reference to the object's runtime class, and looks up each Java method
 * ID on first use before calling it through JNI. The static n_ methods handle the opposite
 * direction: when Java calls into a managed implementation, they turn raw handles into managed
 * peers and forward the call. The Get...Handler methods build and cache the delegates used for
 * that dispatch.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors {
	[global::Android.Runtime.Register ("com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehavior", DoNotGenerateAcw=true)]
	internal class IFrameExtractBehaviorInvoker : global::Java.Lang.Object, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior {
		/// <summary>
		/// Member table bound to the Java interface name. java_class_ref reads the interface class
		/// from it, and only Validate uses that.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehavior", typeof (IFrameExtractBehaviorInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Global reference to the concrete runtime class of the wrapped object, not to the
		/// interface. Method IDs are resolved against this class, and Dispose deletes the
		/// reference.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed peer for handle, reusing an existing one or creating a new one.
		/// transfer states whether this call takes over the given JNI reference.
		/// </summary>
		public static global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor call, so a handle of the wrong Java type is rejected
		/// with InvalidCastException before any peer is set up. The exception message names the
		/// Java class that was actually found.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.solrolin.android.litr.frameextract.behaviors.FrameExtractBehavior"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference and zeroes it, so a second Dispose skips the delete.
		/// The base class then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IFrameExtractBehaviorInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only during the current JNI
			// frame. It is promoted to a global reference that lasts as long as this wrapper, and
			// the local reference is freed at once.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed dispatch of extract. The getter below creates it on
		/// first request and reuses it afterwards.
		/// </summary>
		static Delegate? cb_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_;
#pragma warning disable 0169
		static Delegate GetExtract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_Handler ()
		{
			if (cb_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_ == null)
				cb_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_Z) n_Extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_);
			return cb_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_;
		}

		/// <summary>
		/// Entry point when Java calls extract on a managed implementation. Each raw handle is
		/// mapped to its managed peer with DoNotTransfer, because those references belong to the
		/// calling JNI frame. The boolean result goes straight back to Java.
		/// </summary>
		static bool n_Extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native__params, IntPtr native_listener)
		{
			global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractParameters? @params = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractParameters> (native__params, JniHandleOwnership.DoNotTransfer)!;
			global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener? listener = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener> (native_listener, JniHandleOwnership.DoNotTransfer)!;
			// The ! operators only silence nullability warnings; a Java null argument still
			// arrives here as null.
			bool __ret = __this.Extract (@params!, listener!);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for extract, looked up on the first call and then reused. JNI method IDs stay
		/// valid while their class is loaded, and the global class_ref keeps that class loaded.
		/// </summary>
		IntPtr id_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_;
		public unsafe bool Extract (global::Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractParameters @params, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener listener)
		{
			if (id_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_ == IntPtr.Zero)
				id_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_ = JNIEnv.GetMethodID (class_ref, "extract", "(Lcom/solrolin/android/litr/frameextract/FrameExtractParameters;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener;)Z");
			// Arguments go into a two-slot JValue array on the stack, in the order of the Java
			// signature. A null managed argument is passed as a zero handle, which Java sees as
			// null.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (@params == null ? IntPtr.Zero : ((global::Java.Lang.Object) @params).Handle);
			__args [1] = new JValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			// CallBooleanMethod makes a virtual call on the Java object, so the implementing
			// class's extract runs and its boolean result is returned.
			var __rm = global::Android.Runtime.JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_extract_Lcom_solrolin_android_litr_frameextract_FrameExtractParameters_Lcom_solrolin_android_litr_frameextract_behaviors_FrameExtractBehaviorFrameListener_, __args);
			return __rm;
		}

		/// <summary>
		/// Cached delegate for Java-to-managed dispatch of release, built once by
		/// GetReleaseHandler.
		/// </summary>
		static Delegate? cb_release;
#pragma warning disable 0169
		static Delegate GetReleaseHandler ()
		{
			if (cb_release == null)
				cb_release = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Release);
			return cb_release;
		}

		/// <summary>
		/// Java-to-managed entry for release. It finds the managed peer without taking over the
		/// reference and forwards the call.
		/// </summary>
		static void n_Release (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Release ();
		}
#pragma warning restore 0169

		IntPtr id_release;
		/// <summary>
		/// Resolves the release method ID on first use, then calls it on the Java object with no
		/// arguments.
		/// </summary>
		public void Release ()
		{
			if (id_release == IntPtr.Zero)
				id_release = JNIEnv.GetMethodID (class_ref, "release", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_release);
		}

	}

	/// <summary>
	/// Follows the same pattern as the invoker above, here wrapping a Java object that implements
	/// the frame listener, so managed code can deliver frame results to it.
	/// </summary>
	[global::Android.Runtime.Register ("com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener", DoNotGenerateAcw=true)]
	internal class IFrameExtractBehaviorFrameListenerInvoker : global::Java.Lang.Object, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener {
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener", typeof (IFrameExtractBehaviorFrameListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Global reference to the wrapped object's concrete class. The constructor creates it,
		/// method lookups use it, and Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.solrolin.android.litr.frameextract.behaviors.FrameExtractBehaviorFrameListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs before the base constructor takes the handle. The class reference is then
		/// promoted to a global one exactly as in the other invoker.
		/// </summary>
		public IFrameExtractBehaviorFrameListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onFrameExtracted_Landroid_graphics_Bitmap_;
#pragma warning disable 0169
		static Delegate GetOnFrameExtracted_Landroid_graphics_Bitmap_Handler ()
		{
			if (cb_onFrameExtracted_Landroid_graphics_Bitmap_ == null)
				cb_onFrameExtracted_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnFrameExtracted_Landroid_graphics_Bitmap_);
			return cb_onFrameExtracted_Landroid_graphics_Bitmap_;
		}

		/// <summary>
		/// Called from Java when a managed listener receives a frame. The bitmap handle is wrapped
		/// without ownership and can still be null despite the ! operators.
		/// </summary>
		static void n_OnFrameExtracted_Landroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_bitmap)
		{
			global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Graphics.Bitmap? bitmap = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (native_bitmap, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFrameExtracted (bitmap!);
		}
#pragma warning restore 0169

		IntPtr id_onFrameExtracted_Landroid_graphics_Bitmap_;
		/// <summary>
		/// Sends a bitmap to the Java listener through a single argument slot, passing a null
		/// bitmap as Java null. The method ID is looked up once and then reused.
		/// </summary>
		public unsafe void OnFrameExtracted (global::Android.Graphics.Bitmap bitmap)
		{
			if (id_onFrameExtracted_Landroid_graphics_Bitmap_ == IntPtr.Zero)
				id_onFrameExtracted_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID (class_ref, "onFrameExtracted", "(Landroid/graphics/Bitmap;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (bitmap == null ? IntPtr.Zero : ((global::Java.Lang.Object) bitmap).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFrameExtracted_Landroid_graphics_Bitmap_, __args);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed dispatch of onFrameFailed.
		/// </summary>
		static Delegate? cb_onFrameFailed;
#pragma warning disable 0169
		static Delegate GetOnFrameFailedHandler ()
		{
			if (cb_onFrameFailed == null)
				cb_onFrameFailed = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFrameFailed);
			return cb_onFrameFailed;
		}

		/// <summary>
		/// Java-to-managed entry for a failed frame. It finds the managed listener and forwards the
		/// call without arguments.
		/// </summary>
		static void n_OnFrameFailed (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnFrameFailed ();
		}
#pragma warning restore 0169

		IntPtr id_onFrameFailed;
		/// <summary>
		/// Notifies the Java listener that a frame failed, looking up the method ID on the first
		/// call.
		/// </summary>
		public void OnFrameFailed ()
		{
			if (id_onFrameFailed == IntPtr.Zero)
				id_onFrameFailed = JNIEnv.GetMethodID (class_ref, "onFrameFailed", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFrameFailed);
		}

	}
}
