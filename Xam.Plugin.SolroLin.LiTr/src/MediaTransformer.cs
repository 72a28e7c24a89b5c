/*
 * Lets managed code drive the Java MediaTransformer class through JNI, and lets the Java side call
 * back into managed overrides of its methods. Each public method packs its arguments into a
 * stack-allocated JniArgumentValue array, turning strings and lists into temporary local
 * references and other objects into their existing handles, then invokes the Java method through
 * the shared _members table by its name-plus-signature key. Each virtual method is paired with a
 * static handler getter and an n_ callback: the Register attribute names the getter, the getter
 * caches a delegate to the n_ method, and that method turns raw JNI handles back into managed
 * objects before calling the virtual method. Constructors create the Java object only when the
 * instance has no handle yet.
 */
namespace Xam.Plugin.SolroLin.LiTr
{
	/// <summary>
	/// Ties this managed type to the Java class of that JNI name; DoNotGenerateAcw=true tells the
	/// build not to emit a Java wrapper class for this type itself, because the Java class already
	/// exists and this type only mirrors it.
	/// </summary>
	[global::Android.Runtime.Register ("com/solrolin/android/litr/MediaTransformer", DoNotGenerateAcw=true)]
	public class MediaTransformer : global::Java.Lang.Object
	{
		/// <summary>
		/// RegisterAttribute links the constant to the Java static field of that name. Because it
		/// is a C# const, the value 5 is compiled into every assembly that reads it, so a different
		/// value in the Java field is not seen until those assemblies are rebuilt.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("DEFAULT_KEY_FRAME_INTERVAL")]
		public const int DefaultKeyFrameInterval = (int)5;
        
		/// <summary>
		/// A plain int rather than an enum: nothing in this class checks that a granularity
		/// argument equals 100 or 0, and Transform passes whatever int it receives straight to
		/// Java.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("GRANULARITY_DEFAULT")]
		public const int GranularityDefault = (int)100;
        
		/// <summary>
		/// The same const rule applies here: the value 0 is baked into callers at build time.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("GRANULARITY_NONE")]
		public const int GranularityNone = (int)0;

		/// <summary>
		/// One table per class that caches the JNI class reference and the method IDs looked up by
		/// key strings such as "release.()V"; every call, every Threshold property and class_ref in
		/// this file read from it, so the key strings must match the Java signatures exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/solrolin/android/litr/MediaTransformer", typeof (MediaTransformer));
        
		/// <summary>
		/// The `new` modifier hides the base class's class_ref, so code that names this type gets
		/// the JNI class handle of the Java MediaTransformer class, not that of any subclass.
		/// </summary>
		internal static new nint class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}
		
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}
		
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override nint ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}
		
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists, such as one handed to an
		/// n_ callback; transfer says whether this wrapper takes over the given reference or leaves
		/// it to the caller.
		/// </summary>
		protected MediaTransformer (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}
		
		/// <summary>
		/// Caches the marshalling delegate for cancel so it is built once and the static field
		/// keeps it from being collected while Java may still call it.
		/// </summary>
		static global::System.Delegate? cb_cancel_Ljava_lang_String_;
		#pragma warning disable 0169
		/// <summary>
		/// Named in Cancel's Register attribute; the runtime calls it when it registers native
		/// methods for a managed subclass, so that Java calls to cancel on that object reach the
		/// managed override. The null check builds the delegate on first use and reuses it
		/// afterwards.
		/// </summary>
		static global::System.Delegate GetCancel_Ljava_lang_String_Handler ()
		{
			if (cb_cancel_Ljava_lang_String_ == null)
				cb_cancel_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Cancel_Ljava_lang_String_);
			return cb_cancel_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point called from Java with the raw JNI environment, the receiver and one object
		/// reference; _JniMarshal_PPL_V encodes that shape: two pointers, one L reference, V for
		/// void return.
		/// </summary>
		static void n_Cancel_Ljava_lang_String_ (nint jnienv, nint native__this, nint native_requestId)
		{
			// DoNotTransfer wraps or finds the managed peer without taking ownership of the
			// reference, which belongs to the calling JNI frame and is freed when that frame
			// returns.
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java string into a managed string; the JNI reference itself stays with
			// the caller.
			string? requestId = global::Android.Runtime.JNIEnv.GetString (native_requestId, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// A virtual call, so a managed subclass's override of Cancel runs; a base-class Cancel
			// goes back out to Java through the invoke path below.
			__this.Cancel (requestId);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='cancel' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("cancel", "(Ljava/lang/String;)V", "GetCancel_Ljava_lang_String_Handler")]
		public virtual unsafe void Cancel (string? requestId)
		{
			// Makes a new Java string as a JNI local reference; local references pile up until the
			// native frame ends, so this one is freed explicitly in the finally block.
			global::System.IntPtr native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			try {
				// The argument array lives on the stack for this call only; its length must match
				// the parameter count in the signature string, here one.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_requestId);
				// The key "cancel.(Ljava/lang/String;)V" is name, a dot, then the JNI signature:
				// one String parameter and V for a void result. _members resolves and caches the
				// method ID from it.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("cancel.(Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even when the Java method throws, so a failing call does not leak the local
				// string reference.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
			}
		}
		
		/// <summary>
		/// Cache for the four-argument estimate overload; _JniMarshal_PPLLLL_J means env, receiver,
		/// four object references and a J (Java long) result.
		/// </summary>
		static global::System.Delegate? cb_getEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_;
		#pragma warning disable 0169
		/// <summary>
		/// Same lazy create-and-reuse pattern as the cancel handler, named in this overload's
		/// Register attribute.
		/// </summary>
		static global::System.Delegate GetGetEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_Handler ()
		{
			if (cb_getEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_ == null)
				cb_getEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLL_J) n_GetEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_);
			return cb_getEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_;
		}

		/// <summary>
		/// The long returned here goes straight back to the Java caller as the native method's
		/// result.
		/// </summary>
		static long n_GetEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_ (nint jnienv, nint native__this, nint native_inputUri, nint native_targetVideoFormat, nint native_targetAudioFormat, nint native_transformationOptions)
		{
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Each of these lookups yields null when the incoming handle is zero, so a Java null
			// reaches the managed method as null.
			global::Android.Net.Uri? inputUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_inputUri, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetVideoFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetVideoFormat, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetAudioFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetAudioFormat, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Xam.Plugin.SolroLin.LiTr.TransformationOptions? transformationOptions = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TransformationOptions> (native_transformationOptions, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The null-forgiving operators only quiet the compiler; they do not check anything,
			// and the values go through as they are.
			long __ret = __this.GetEstimatedTargetVideoSize (inputUri!, targetVideoFormat!, targetAudioFormat!, transformationOptions);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='getEstimatedTargetVideoSize' and count(parameter)=4 and parameter[1][@type='android.net.Uri'] and parameter[2][@type='android.media.MediaFormat'] and parameter[3][@type='android.media.MediaFormat'] and parameter[4][@type='com.solrolin.android.litr.TransformationOptions']]"
		[global::Android.Runtime.Register ("getEstimatedTargetVideoSize", "(Landroid/net/Uri;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationOptions;)J", "GetGetEstimatedTargetVideoSize_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationOptions_Handler")]
		public virtual unsafe long GetEstimatedTargetVideoSize (global::Android.Net.Uri? inputUri, global::Android.Media.MediaFormat? targetVideoFormat, global::Android.Media.MediaFormat? targetAudioFormat, global::Xam.Plugin.SolroLin.LiTr.TransformationOptions? transformationOptions)
		{
			// No temporary references are made here, because every argument is an existing Java
			// object; the finally block only needs to keep the wrappers alive.
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [4];
				// A null managed argument becomes IntPtr.Zero, which Java receives as null;
				// otherwise the wrapper's existing handle is passed and no new reference is
				// created.
				__args [0] = new global::Java.Interop.JniArgumentValue ((inputUri == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) inputUri).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((targetVideoFormat == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetVideoFormat).Handle);
				__args [2] = new global::Java.Interop.JniArgumentValue ((targetAudioFormat == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetAudioFormat).Handle);
				__args [3] = new global::Java.Interop.JniArgumentValue ((transformationOptions == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) transformationOptions).Handle);
				// InvokeVirtualInt64Method matches the J at the end of the signature; the key
				// string must name the four parameter types in order, or the method lookup fails.
				var __rm = _members.InstanceMethods.InvokeVirtualInt64Method ("getEstimatedTargetVideoSize.(Landroid/net/Uri;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationOptions;)J", this, __args);
				return __rm;
			} finally {
				// Keeps each managed wrapper reachable until the Java call returns; without this
				// the collector could finalize a wrapper after its Handle was read, releasing the
				// Java reference mid-call.
				global::System.GC.KeepAlive (inputUri);
				global::System.GC.KeepAlive (targetVideoFormat);
				global::System.GC.KeepAlive (targetAudioFormat);
				global::System.GC.KeepAlive (transformationOptions);
			}
		}
		
		/// <summary>
		/// Cache for the list overload; _JniMarshal_PPL_J means env, receiver, one reference and a
		/// long result.
		/// </summary>
		static global::System.Delegate? cb_getEstimatedTargetVideoSize_Ljava_util_List_;
		#pragma warning disable 0169
		/// <summary>
		/// Lazy creation and reuse as with the other handlers.
		/// </summary>
		static global::System.Delegate GetGetEstimatedTargetVideoSize_Ljava_util_List_Handler ()
		{
			if (cb_getEstimatedTargetVideoSize_Ljava_util_List_ == null)
				cb_getEstimatedTargetVideoSize_Ljava_util_List_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_GetEstimatedTargetVideoSize_Ljava_util_List_);
			return cb_getEstimatedTargetVideoSize_Ljava_util_List_;
		}

		static long n_GetEstimatedTargetVideoSize_Ljava_util_List_ (nint jnienv, nint native__this, nint native_trackTransforms)
		{
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// FromJniHandle presents the Java list to managed code as an IList of TrackTransform
			// without taking ownership of the incoming reference.
			global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>? trackTransforms = global::Android.Runtime.JavaList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>.FromJniHandle (native_trackTransforms, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// Virtual dispatch again, so an override in a subclass receives the list.
			long __ret = __this.GetEstimatedTargetVideoSize (trackTransforms);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='getEstimatedTargetVideoSize' and count(parameter)=1 and parameter[1][@type='java.util.List<com.solrolin.android.litr.TrackTransform>']]"
		[global::Android.Runtime.Register ("getEstimatedTargetVideoSize", "(Ljava/util/List;)J", "GetGetEstimatedTargetVideoSize_Ljava_util_List_Handler")]
		public virtual unsafe long GetEstimatedTargetVideoSize (global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>? trackTransforms)
		{
			// Turns the managed list into a Java java.util.List held as a local reference; this
			// new reference is why the finally block has to delete it.
			global::System.IntPtr native_trackTransforms = global::Android.Runtime.JavaList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>.ToLocalJniHandle (trackTransforms);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_trackTransforms);
				// A long result matching the "(Ljava/util/List;)J" signature: one List parameter,
				// J return.
				var __rm = _members.InstanceMethods.InvokeVirtualInt64Method ("getEstimatedTargetVideoSize.(Ljava/util/List;)J", this, __args);
				return __rm;
			} finally {
				// Deletes the list's local reference first, then keeps the managed list alive
				// until this point, so both cleanups happen whether or not Java threw.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_trackTransforms);
				global::System.GC.KeepAlive (trackTransforms);
			}
		}
		
		/// <summary>
		/// Cache for release; _JniMarshal_PP_V is just env and receiver with a void return, since
		/// release takes no arguments.
		/// </summary>
		static global::System.Delegate? cb_release;
		#pragma warning disable 0169
		/// <summary>
		/// Named in Release's Register attribute and built lazily like the others.
		/// </summary>
		static global::System.Delegate GetReleaseHandler ()
		{
			if (cb_release == null)
				cb_release = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Release);
			return cb_release;
		}

		/// <summary>
		/// No arguments to convert beyond the receiver itself.
		/// </summary>
		static void n_Release (nint jnienv, nint native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.Release ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='release' and count(parameter)=0]"
		[global::Android.Runtime.Register ("release", "()V", "GetReleaseHandler")]
		public virtual unsafe void Release ()
		{
			// Passing null for the argument pointer is valid here because the signature "()V" has
			// no parameters; there is nothing to free or keep alive afterwards.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("release.()V", this, null);
		}
		
		/// <summary>
		/// Cache for the seven-argument transform overload that takes an output Uri;
		/// _JniMarshal_PPLLLLLLL_V is env, receiver and seven references with no result.
		/// </summary>
		static global::System.Delegate? cb_transform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_;
		#pragma warning disable 0169
		/// <summary>
		/// Lazy creation and reuse as with the other handlers.
		/// </summary>
		static global::System.Delegate GetTransform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_Handler ()
		{
			if (cb_transform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_ == null)
				cb_transform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLLLLL_V) n_Transform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_);
			return cb_transform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_;
		}

		/// <summary>
		/// Seven incoming handles, one per Java parameter in signature order: request id, input
		/// Uri, output Uri, two formats, listener and options.
		/// </summary>
		static void n_Transform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_ (nint jnienv, nint native__this, nint native_requestId, nint native_inputUri, nint native_outputUri, nint native_targetVideoFormat, nint native_targetAudioFormat, nint native_listener, nint native_transformationOptions)
		{
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string? requestId = global::Android.Runtime.JNIEnv.GetString (native_requestId, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Net.Uri? inputUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_inputUri, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Net.Uri? outputUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_outputUri, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetVideoFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetVideoFormat, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetAudioFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetAudioFormat, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The listener lookup finds or builds a managed view of the Java listener object
			// through the ITransformationListener interface type.
			global::Xam.Plugin.SolroLin.LiTr.ITransformationListener? listener = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.ITransformationListener> (native_listener, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Xam.Plugin.SolroLin.LiTr.TransformationOptions? transformationOptions = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TransformationOptions> (native_transformationOptions, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Goes through the virtual Transform so a managed override sees the converted
			// arguments in the same order as the Java signature.
			__this.Transform (requestId, inputUri!, outputUri, targetVideoFormat, targetAudioFormat, listener, transformationOptions!);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='transform' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.net.Uri'] and parameter[3][@type='android.net.Uri'] and parameter[4][@type='android.media.MediaFormat'] and parameter[5][@type='android.media.MediaFormat'] and parameter[6][@type='com.solrolin.android.litr.TransformationListener'] and parameter[7][@type='com.solrolin.android.litr.TransformationOptions']]"
		[global::Android.Runtime.Register ("transform", "(Ljava/lang/String;Landroid/net/Uri;Landroid/net/Uri;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationListener;Lcom/solrolin/android/litr/TransformationOptions;)V", "GetTransform_Ljava_lang_String_Landroid_net_Uri_Landroid_net_Uri_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_Handler")]
		public virtual unsafe void Transform (string? requestId, global::Android.Net.Uri? inputUri, global::Android.Net.Uri? outputUri, global::Android.Media.MediaFormat? targetVideoFormat, global::Android.Media.MediaFormat? targetAudioFormat, global::Xam.Plugin.SolroLin.LiTr.ITransformationListener? listener, global::Xam.Plugin.SolroLin.LiTr.TransformationOptions? transformationOptions)
		{
			// Only the request id needs a new local reference here; the Uris, formats, listener
			// and options already have handles.
			global::System.IntPtr native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			try {
				// Seven slots, matching the seven types in the signature string; the order of
				// slots must follow the parameter order exactly, since JNI checks only by
				// position.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [7];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_requestId);
				__args [1] = new global::Java.Interop.JniArgumentValue ((inputUri == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) inputUri).Handle);
				// The output Uri overload differs from the next one only in slot 2, where this one
				// passes a Uri handle and the other a new Java string.
				__args [2] = new global::Java.Interop.JniArgumentValue ((outputUri == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) outputUri).Handle);
				__args [3] = new global::Java.Interop.JniArgumentValue ((targetVideoFormat == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetVideoFormat).Handle);
				__args [4] = new global::Java.Interop.JniArgumentValue ((targetAudioFormat == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetAudioFormat).Handle);
				// A listener implemented in managed code is still a Java.Lang.Object, so the cast
				// gives its handle; a null listener becomes Java null.
				__args [5] = new global::Java.Interop.JniArgumentValue ((listener == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [6] = new global::Java.Interop.JniArgumentValue ((transformationOptions == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) transformationOptions).Handle);
				// The signature string picks the Uri-output overload of Java transform; the other
				// seven-argument overload has the same name and differs only in its third
				// parameter type.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("transform.(Ljava/lang/String;Landroid/net/Uri;Landroid/net/Uri;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationListener;Lcom/solrolin/android/litr/TransformationOptions;)V", this, __args);
			} finally {
				// Frees the request id's local reference, then keeps all six object arguments
				// alive until after the Java call.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
				global::System.GC.KeepAlive (inputUri);
				global::System.GC.KeepAlive (outputUri);
				global::System.GC.KeepAlive (targetVideoFormat);
				global::System.GC.KeepAlive (targetAudioFormat);
				global::System.GC.KeepAlive (listener);
				global::System.GC.KeepAlive (transformationOptions);
			}
		}
		
		/// <summary>
		/// Cache for the transform overload that takes an output file path; the marshal shape is
		/// the same as the Uri overload, since a Java string is also an object reference.
		/// </summary>
		static global::System.Delegate? cb_transform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_;
		#pragma warning disable 0169
		/// <summary>
		/// Lazy creation and reuse as with the other handlers.
		/// </summary>
		static global::System.Delegate GetTransform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_Handler ()
		{
			if (cb_transform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_ == null)
				cb_transform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLLLLL_V) n_Transform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_);
			return cb_transform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_;
		}

		/// <summary>
		/// Same parameter order as the Uri overload, except that the third handle is a Java string
		/// holding the output path.
		/// </summary>
		static void n_Transform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_ (nint jnienv, nint native__this, nint native_requestId, nint native_inputUri, nint native_outputFilePath, nint native_targetVideoFormat, nint native_targetAudioFormat, nint native_listener, nint native_transformationOptions)
		{
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string? requestId = global::Android.Runtime.JNIEnv.GetString (native_requestId, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Net.Uri? inputUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_inputUri, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Read as a managed string, so the override receives a path rather than a Uri.
			string? outputFilePath = global::Android.Runtime.JNIEnv.GetString (native_outputFilePath, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetVideoFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetVideoFormat, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetAudioFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetAudioFormat, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Xam.Plugin.SolroLin.LiTr.ITransformationListener? listener = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.ITransformationListener> (native_listener, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Xam.Plugin.SolroLin.LiTr.TransformationOptions? transformationOptions = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TransformationOptions> (native_transformationOptions, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The string outputFilePath makes the compiler pick the file-path Transform overload
			// here.
			__this.Transform (requestId, inputUri!, outputFilePath, targetVideoFormat, targetAudioFormat, listener, transformationOptions!);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='transform' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.net.Uri'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='android.media.MediaFormat'] and parameter[5][@type='android.media.MediaFormat'] and parameter[6][@type='com.solrolin.android.litr.TransformationListener'] and parameter[7][@type='com.solrolin.android.litr.TransformationOptions']]"
		[global::Android.Runtime.Register ("transform", "(Ljava/lang/String;Landroid/net/Uri;Ljava/lang/String;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationListener;Lcom/solrolin/android/litr/TransformationOptions;)V", "GetTransform_Ljava_lang_String_Landroid_net_Uri_Ljava_lang_String_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Lcom_solrolin_android_litr_TransformationListener_Lcom_solrolin_android_litr_TransformationOptions_Handler")]
		public virtual unsafe void Transform (string? requestId, global::Android.Net.Uri? inputUri, string? outputFilePath, global::Android.Media.MediaFormat? targetVideoFormat, global::Android.Media.MediaFormat? targetAudioFormat, global::Xam.Plugin.SolroLin.LiTr.ITransformationListener? listener, global::Xam.Plugin.SolroLin.LiTr.TransformationOptions? transformationOptions)
		{
			// Two local references are created before the try: one for the request id and one for
			// the output path; both must be deleted in the finally block.
			global::System.IntPtr native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			// If this line throws, the request id reference from the line above is not covered by
			// the finally block, because the try starts after both lines.
			global::System.IntPtr native_outputFilePath = global::Android.Runtime.JNIEnv.NewString (outputFilePath);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [7];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_requestId);
				__args [1] = new global::Java.Interop.JniArgumentValue ((inputUri == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) inputUri).Handle);
				// The path's new local reference goes into slot 2, which the signature declares as
				// java.lang.String.
				__args [2] = new global::Java.Interop.JniArgumentValue (native_outputFilePath);
				__args [3] = new global::Java.Interop.JniArgumentValue ((targetVideoFormat == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetVideoFormat).Handle);
				__args [4] = new global::Java.Interop.JniArgumentValue ((targetAudioFormat == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) targetAudioFormat).Handle);
				__args [5] = new global::Java.Interop.JniArgumentValue ((listener == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [6] = new global::Java.Interop.JniArgumentValue ((transformationOptions == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) transformationOptions).Handle);
				// "Ljava/lang/String;" in third position selects the file-path overload on the
				// Java side.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("transform.(Ljava/lang/String;Landroid/net/Uri;Ljava/lang/String;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationListener;Lcom/solrolin/android/litr/TransformationOptions;)V", this, __args);
			} finally {
				// Both string references are deleted, and every object argument is kept alive,
				// even when Java throws.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_outputFilePath);
				global::System.GC.KeepAlive (inputUri);
				global::System.GC.KeepAlive (targetVideoFormat);
				global::System.GC.KeepAlive (targetAudioFormat);
				global::System.GC.KeepAlive (listener);
				global::System.GC.KeepAlive (transformationOptions);
			}
		}
		
		/// <summary>
		/// Cache for the list-based transform; _JniMarshal_PPLLLI_V is env, receiver, three
		/// references, one int and no result.
		/// </summary>
		static global::System.Delegate? cb_transform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_I;
		#pragma warning disable 0169
		/// <summary>
		/// Lazy creation and reuse as with the other handlers.
		/// </summary>
		static global::System.Delegate GetTransform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_IHandler ()
		{
			if (cb_transform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_I == null)
				cb_transform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_I = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLI_V) n_Transform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_I);
			return cb_transform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_I;
		}

		/// <summary>
		/// granularity arrives as a plain int, so unlike the reference parameters it needs no
		/// lookup or conversion.
		/// </summary>
		static void n_Transform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_I (nint jnienv, nint native__this, nint native_requestId, nint native_trackTransforms, nint native_listener, int granularity)
		{
			global::Xam.Plugin.SolroLin.LiTr.MediaTransformer? __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.MediaTransformer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string? requestId = global::Android.Runtime.JNIEnv.GetString (native_requestId, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// As in the list estimate callback, the Java list is presented as an IList without
			// taking ownership.
			global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>? trackTransforms = global::Android.Runtime.JavaList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>.FromJniHandle (native_trackTransforms, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Xam.Plugin.SolroLin.LiTr.ITransformationListener? listener = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.ITransformationListener> (native_listener, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			// The listener is passed on as it was found; the override gets the raw int granularity
			// unchanged.
			__this.Transform (requestId, trackTransforms, listener!, granularity);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/method[@name='transform' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.List&lt;com.solrolin.android.litr.TrackTransform>'] and parameter[3][@type='com.solrolin.android.litr.TransformationListener'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register ("transform", "(Ljava/lang/String;Ljava/util/List;Lcom/solrolin/android/litr/TransformationListener;I)V", "GetTransform_Ljava_lang_String_Ljava_util_List_Lcom_solrolin_android_litr_TransformationListener_IHandler")]
		public virtual unsafe void Transform (string? requestId, global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>? trackTransforms, global::Xam.Plugin.SolroLin.LiTr.ITransformationListener? listener, int granularity)
		{
			// Two local references are needed here as well: one for the request id string and one
			// for the Java list built from trackTransforms.
			global::System.IntPtr native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			// The list reference is made before the try, and the finally block deletes it along
			// with the string reference.
			global::System.IntPtr native_trackTransforms = global::Android.Runtime.JavaList<global::Xam.Plugin.SolroLin.LiTr.TrackTransform>.ToLocalJniHandle (trackTransforms);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [4];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_requestId);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_trackTransforms);
				__args [2] = new global::Java.Interop.JniArgumentValue ((listener == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [3] = new global::Java.Interop.JniArgumentValue (granularity);
				// Four slots, four parameter types in the key string: String, List,
				// TransformationListener, int.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("transform.(Ljava/lang/String;Ljava/util/List;Lcom/solrolin/android/litr/TransformationListener;I)V", this, __args);
			} finally {
				// Deletes both local references; keeps the managed list and listener reachable
				// until the Java call is finished.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_trackTransforms);
				global::System.GC.KeepAlive (trackTransforms);
				global::System.GC.KeepAlive (listener);
			}
		}
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/constructor[@name='MediaTransformer' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe MediaTransformer (global::Android.Content.Context? context)
			: base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// The JNI constructor signature, used both to find the Java constructor and to start
			// creating the instance.
			const string __id = "(Landroid/content/Context;)V";

			// A handle is already set when the runtime is building this managed peer for a Java
			// object that exists already; returning here avoids creating a second Java object.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null context is passed to Java as null; nothing here rejects it.
				__args [0] = new global::Java.Interop.JniArgumentValue ((context == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// Uses the runtime type rather than MediaTransformer, so a managed subclass gets
				// an instance of its own Java wrapper class instead of the base Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// Takes over the local reference returned above; it has to be set before
				// FinishCreateInstance so that any call into managed code during Java construction
				// can find this object by its handle.
				SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor on the object just created, with the same argument
				// array.
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the managed context wrapper alive until the Java constructor has finished
				// with its handle.
				global::System.GC.KeepAlive (context);
			}
		}
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr']/class[@name='MediaTransformer']/constructor[@name='MediaTransformer' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.os.Looper'] and parameter[3][@type='java.util.concurrent.ExecutorService']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/os/Looper;Ljava/util/concurrent/ExecutorService;)V", "")]
		public unsafe MediaTransformer (global::Android.Content.Context? context, global::Android.OS.Looper? looper, global::Java.Util.Concurrent.IExecutorService? executorService)
			: base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// The three-parameter constructor signature: Context, Looper, ExecutorService, void
			// result, used for lookup and creation.
			const string __id = "(Landroid/content/Context;Landroid/os/Looper;Ljava/util/concurrent/ExecutorService;)V";

			// Returns early for the same reason as the one-argument constructor, when the runtime
			// is activating a peer for an existing Java object.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			try {
				// Each of the three arguments may be null and is then passed to Java as null;
				// their order must match the signature.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue ((context == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((looper == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) looper).Handle);
				__args [2] = new global::Java.Interop.JniArgumentValue ((executorService == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) executorService).Handle);
				// The same start, set-handle, finish order as the one-argument constructor, with
				// the three-slot argument array.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps all three managed wrappers alive through construction, including when the
				// Java constructor throws.
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (looper);
				global::System.GC.KeepAlive (executorService);
			}
		}
	}
}
