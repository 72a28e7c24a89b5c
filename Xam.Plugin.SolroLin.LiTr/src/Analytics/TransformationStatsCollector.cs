/*
 * Wraps a Java analytics object that records per-track facts about a media transformation: source
 * track formats, target formats, decoder and encoder codec names, and accumulated processing time,
 * with the collected entries read back through Stats. Each managed member forwards to its Java
 * method through the shared _members table, looking the method up by a "name.signature" key. For
 * each Java method there is also a static n_ callback and a lazily cached delegate for it. Java
 * can use these to reach the managed virtual member, so a managed subclass that overrides it
 * receives calls made from the Java side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Analytics {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.analytics']/class[@name='TransformationStatsCollector']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/analytics/TransformationStatsCollector", DoNotGenerateAcw=true)]
	public class TransformationStatsCollector : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle for the Java type this wrapper binds, taken from the static _members
		/// table rather than from any instance.
		/// </summary>
		internal static new IntPtr class_ref {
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
			// Both threshold overrides report this class itself, so the binding runtime can tell
			// when an instance's runtime type is a managed subclass.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when wrapping a Java object that already exists; transfer says whether this wrapper
		/// takes over the given reference or leaves it with the caller.
		/// </summary>
		protected TransformationStatsCollector (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe TransformationStatsCollector () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java object already exists, for example when the runtime
			// builds this peer around an existing instance, so creating a second one here is
			// skipped.
			if (Handle != IntPtr.Zero)
				return;

		const string __id = "()V";
				// Passing GetType() rather than the declared type lets a managed subclass get an
				// instance of its own Java type; the "()V" signature selects the no-argument Java
				// constructor.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
				// TransferLocalRef hands the new local reference to this object, which keeps its
				// own reference to the Java instance from then on.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);;
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}
		/// <summary>
		/// Cached once per process; it stays null until the runtime first asks GetGetStatsHandler
		/// for it.
		/// </summary>
		static Delegate? cb_getStats;
#pragma warning disable 0169
		static Delegate GetGetStatsHandler ()
		{
			if (cb_getStats == null)
				cb_getStats = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetStats);
			return cb_getStats;
		}

		/// <summary>
		/// Runs when Java calls getStats on an object backed by a managed peer: it finds that peer,
		/// reads its possibly overridden Stats, and converts the list into a local JNI handle for
		/// the Java caller.
		/// </summary>
		static IntPtr n_GetStats (IntPtr jnienv, IntPtr native__this)
		{
			return global::Android.Runtime.JavaList<TrackTransformationInfo>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Stats);
		}
#pragma warning restore 0169

		/// <summary>
		/// Each read calls getStats again and wraps the returned Java list, so callers see a list
		/// object that belongs to the Java side.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<TrackTransformationInfo> Stats {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.analytics']/class[@name='TransformationStatsCollector']/method[@name='getStats' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getStats", "()Ljava/util/List;", "GetGetStatsHandler")]
			get {
				const string __id = "getStats.()Ljava/util/List;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef gives the local reference from the call to the wrapper list,
				// which keeps its own reference to the Java list from then on.
				return global::Android.Runtime.JavaList<TrackTransformationInfo>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}
		/// <summary>
		/// Same lazy caching pattern as cb_getStats; the field stays null until the first lookup.
		/// </summary>
		static Delegate? cb_addSourceTrack_Landroid_media_MediaFormat_;
#pragma warning disable 0169
		static Delegate GetAddSourceTrack_Landroid_media_MediaFormat_Handler ()
		{
			if (cb_addSourceTrack_Landroid_media_MediaFormat_ == null)
				cb_addSourceTrack_Landroid_media_MediaFormat_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddSourceTrack_Landroid_media_MediaFormat_);
			return cb_addSourceTrack_Landroid_media_MediaFormat_;
		}

		static void n_AddSourceTrack_Landroid_media_MediaFormat_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sourceMediaFormat)
		{
			global::Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector __this = global::Java.Lang.Object.GetObject<Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// DoNotTransfer leaves the Java caller in charge of the incoming reference; the
			// wrapper only borrows it for the duration of this call.
			global::Android.Media.MediaFormat? sourceMediaFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_sourceMediaFormat, JniHandleOwnership.DoNotTransfer)!;
			__this.AddSourceTrack (sourceMediaFormat);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.analytics']/class[@name='TransformationStatsCollector']/method[@name='addSourceTrack' and count(parameter)=1 and parameter[1][@type='android.media.MediaFormat']]"
		[global::Android.Runtime.Register ("addSourceTrack", "(Landroid/media/MediaFormat;)V", "GetAddSourceTrack_Landroid_media_MediaFormat_Handler")]
		public virtual unsafe void AddSourceTrack (global::Android.Media.MediaFormat? sourceMediaFormat)
		{
			// Key into the _members table: the Java method name followed by its JNI signature,
			// here one MediaFormat argument and a void return.
			const string __id = "addSourceTrack.(Landroid/media/MediaFormat;)V";
			try {
				// One argument slot on the stack; stackalloc memory is freed automatically when
				// the method returns.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null format is passed to Java as a null reference (IntPtr.Zero) rather than as
				// a handle.
				__args [0] = new JniArgumentValue (sourceMediaFormat is null ? IntPtr.Zero : ((global::Java.Lang.Object) sourceMediaFormat).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps sourceMediaFormat reachable until the Java call has finished, so its
				// handle cannot be released by a collection while the call is still running.
				global::System.GC.KeepAlive (sourceMediaFormat);
			}
		}
		/// <summary>
		/// Cached delegate for the (int, long) callback, filled on first request.
		/// </summary>
		static Delegate? cb_increaseTrackProcessingDuration_IJ;
#pragma warning disable 0169
		static Delegate GetIncreaseTrackProcessingDuration_IJHandler ()
		{
			if (cb_increaseTrackProcessingDuration_IJ == null)
				cb_increaseTrackProcessingDuration_IJ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIJ_V) n_IncreaseTrackProcessingDuration_IJ);
			return cb_increaseTrackProcessingDuration_IJ;
		}

		/// <summary>
		/// Both arguments are JNI primitives, so they arrive as plain int and long values with no
		/// references to resolve.
		/// </summary>
		static void n_IncreaseTrackProcessingDuration_IJ (IntPtr jnienv, IntPtr native__this, int track, long frameProcessingDuration)
		{
			global::Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector __this = global::Java.Lang.Object.GetObject<Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.IncreaseTrackProcessingDuration (track, frameProcessingDuration);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.analytics']/class[@name='TransformationStatsCollector']/method[@name='increaseTrackProcessingDuration' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register ("increaseTrackProcessingDuration", "(IJ)V", "GetIncreaseTrackProcessingDuration_IJHandler")]
		public virtual unsafe void IncreaseTrackProcessingDuration (int track, long frameProcessingDuration)
		{
			const string __id = "increaseTrackProcessingDuration.(IJ)V";
			// Two primitive slots: track as a JNI int and frameProcessingDuration as a JNI long,
			// matching the "(IJ)V" signature.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (track);
			__args [1] = new JniArgumentValue (frameProcessingDuration);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
		/// <summary>
		/// Cached delegate for the (int, MediaFormat) callback, filled on first request.
		/// </summary>
		static Delegate? cb_setTargetFormat_ILandroid_media_MediaFormat_;
#pragma warning disable 0169
		static Delegate GetSetTargetFormat_ILandroid_media_MediaFormat_Handler ()
		{
			if (cb_setTargetFormat_ILandroid_media_MediaFormat_ == null)
				cb_setTargetFormat_ILandroid_media_MediaFormat_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetTargetFormat_ILandroid_media_MediaFormat_);
			return cb_setTargetFormat_ILandroid_media_MediaFormat_;
		}

		/// <summary>
		/// Finds the managed peer and wraps the borrowed MediaFormat reference, then calls the
		/// virtual SetTargetFormat so a subclass override receives the call.
		/// </summary>
		static void n_SetTargetFormat_ILandroid_media_MediaFormat_ (IntPtr jnienv, IntPtr native__this, int track, IntPtr native_mediaFormat)
		{
			global::Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector __this = global::Java.Lang.Object.GetObject<Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Media.MediaFormat? mediaFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_mediaFormat, JniHandleOwnership.DoNotTransfer)!;
			__this.SetTargetFormat (track, mediaFormat);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.analytics']/class[@name='TransformationStatsCollector']/method[@name='setTargetFormat' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='android.media.MediaFormat']]"
		[global::Android.Runtime.Register ("setTargetFormat", "(ILandroid/media/MediaFormat;)V", "GetSetTargetFormat_ILandroid_media_MediaFormat_Handler")]
		public virtual unsafe void SetTargetFormat (int track, global::Android.Media.MediaFormat? mediaFormat)
		{
			const string __id = "setTargetFormat.(ILandroid/media/MediaFormat;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (track);
				// A null mediaFormat becomes a null Java reference; the GC.KeepAlive in the
				// finally block keeps the wrapper alive while Java uses the handle.
				__args [1] = new JniArgumentValue (mediaFormat is null ? IntPtr.Zero : ((global::Java.Lang.Object) mediaFormat).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (mediaFormat);
			}
		}
		/// <summary>
		/// Cached delegate for the (int, String, String) callback, filled on first request.
		/// </summary>
		static Delegate? cb_setTrackCodecs_ILjava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetTrackCodecs_ILjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_setTrackCodecs_ILjava_lang_String_Ljava_lang_String_ == null)
				cb_setTrackCodecs_ILjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILL_V) n_SetTrackCodecs_ILjava_lang_String_Ljava_lang_String_);
			return cb_setTrackCodecs_ILjava_lang_String_Ljava_lang_String_;
		}

		static void n_SetTrackCodecs_ILjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, int track, IntPtr native_decoderCodec, IntPtr native_encoderCodec)
		{
			global::Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector __this = global::Java.Lang.Object.GetObject<Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Each Java string is copied into a managed string; the Java caller keeps the
			// reference it passed in.
			string? decoderCodec = global::Android.Runtime.JNIEnv.GetString (native_decoderCodec, JniHandleOwnership.DoNotTransfer);
			string? encoderCodec = global::Android.Runtime.JNIEnv.GetString (native_encoderCodec, JniHandleOwnership.DoNotTransfer);
			__this.SetTrackCodecs (track, decoderCodec, encoderCodec);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.analytics']/class[@name='TransformationStatsCollector']/method[@name='setTrackCodecs' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setTrackCodecs", "(ILjava/lang/String;Ljava/lang/String;)V", "GetSetTrackCodecs_ILjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTrackCodecs (int track, string? decoderCodec, string? encoderCodec)
		{
			// Both strings are turned into new Java string local references before the call, so
			// each one must be deleted again afterwards.
			IntPtr native_decoderCodec = global::Android.Runtime.JNIEnv.NewString (decoderCodec);
			IntPtr native_encoderCodec = global::Android.Runtime.JNIEnv.NewString (encoderCodec);
			const string __id = "setTrackCodecs.(ILjava/lang/String;Ljava/lang/String;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (track);
				__args [1] = new JniArgumentValue (native_decoderCodec);
				__args [2] = new JniArgumentValue (native_encoderCodec);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			// Runs even when the Java call throws, so the two local references are always
			// released; without this step they would remain allocated in the current JNI frame.
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_decoderCodec);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_encoderCodec);
			}
		}

		/// <summary>
		/// Shared member table for every call in this class; each Java class and method lookup is
		/// made on first use and then reused.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/analytics/TransformationStatsCollector", typeof (TransformationStatsCollector));
	}
}
