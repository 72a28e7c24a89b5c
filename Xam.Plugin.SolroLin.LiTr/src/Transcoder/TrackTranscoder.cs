/*
 * Lets managed code use a Java transcoding class: read and write its protected fields, call its
 * methods, and subclass it in C#. Every field accessor and method call goes through the shared
 * _members table. Members are looked up by a "name.signature" id. Each overridable method has two
 * paths. The managed member calls into Java. A static n_ callback, built lazily by its
 * Get...Handler, lets Java reach a managed override. All access needs a live Java object behind
 * this wrapper, because each field read, field write and method call passes this instance's
 * handle.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Transcoder
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']"
	[global::Android.Runtime.Register("com/solrolin/android/litr/transcoder/TrackTranscoder", DoNotGenerateAcw=true)]
	public abstract class TrackTranscoder : global::Java.Lang.Object
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='ERROR_TRANSCODER_NOT_RUNNING']"
		[Register ("ERROR_TRANSCODER_NOT_RUNNING")]
		public const int ErrorTranscoderNotRunning = (int) -3;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='NO_SELECTED_TRACK']"
		[Register ("NO_SELECTED_TRACK")]
		public const int NoSelectedTrack = (int) -1;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='RESULT_END_OF_RANGE_REACHED']"
		[Register ("RESULT_END_OF_RANGE_REACHED")]
		public const int ResultEndOfRangeReached = (int) 5;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='RESULT_EOS_REACHED']"
		[Register ("RESULT_EOS_REACHED")]
		public const int ResultEosReached = (int) 4;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='RESULT_FRAME_PROCESSED']"
		[Register ("RESULT_FRAME_PROCESSED")]
		public const int ResultFrameProcessed = (int) 2;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='RESULT_FRAME_SKIPPED']"
		[Register ("RESULT_FRAME_SKIPPED")]
		public const int ResultFrameSkipped = (int) 3;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='RESULT_OUTPUT_MEDIA_FORMAT_CHANGED']"
		[Register ("RESULT_OUTPUT_MEDIA_FORMAT_CHANGED")]
		public const int ResultOutputMediaFormatChanged = (int) 1;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='UNDEFINED_VALUE']"
		[Register ("UNDEFINED_VALUE")]
		public const int UndefinedValue = (int) -1;

		/// <summary>
		/// The single lookup table for the Java class named here. It resolves field and method IDs
		/// from their name and JNI signature. Both the field accessors and the method wrappers
		/// below use it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/transcoder/TrackTranscoder", typeof (TrackTranscoder));

		/// <summary>
		/// Raw JNI handle of the Java class. It is taken from the same _members table. `new` hides
		/// the inherited member of this name, so code using this type gets this Java class rather
		/// than the base one.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Overrides the base lookup table, so member lookups made through JniPeerMembers on this
		/// instance go to this Java class.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType (below) mark where this managed type ends on the Java
		/// side. When a managed subclass overrides a member and calls base, the runtime uses these
		/// to call this Java class's method non-virtually. Without that, the call would loop back
		/// into the override.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Same handle as class_ref. Both read _members.JniPeerType, so they always agree.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// ManagedPeerType is the type passed to _members, which here is TrackTranscoder
			// itself.
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='decoder']"
		[Register ("decoder")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder Decoder {
			// Reads the Java field through its "name.signature" id. TransferLocalRef gives the
			// returned local reference to the wrapper, which releases it, so no delete is needed
			// here. A null Java field produces a null wrapper.
			get {
				const string __id = "decoder.Lcom/solrolin/android/litr/codec/Decoder;";
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				// The id must match the Java field's name and type exactly. The lookup happens at
				// runtime, so a mismatch fails only when the accessor runs.
				const string __id = "decoder.Lcom/solrolin/android/litr/codec/Decoder;";
				// ToLocalJniHandle makes a fresh local reference, or zero for null, just for this
				// call. The Java field keeps its own reference once SetValue stores it.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					// Deleting in finally frees the local reference even when SetValue throws.
					// Repeated sets would otherwise pile up entries in the thread's JNI local
					// reference table.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='duration']"
		[Register ("duration")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  long Duration {
			// "J" is the JNI signature for a Java long. The value is read as a primitive, so no
			// reference is created or released.
			get {
				const string __id = "duration.J";
				return _members.InstanceFields.GetInt64Value (__id, this);
			}
			set {
				// Writes a primitive long straight into the Java field. With no local reference to
				// free, the finally block has nothing to do.
				const string __id = "duration.J";
				try {
					_members.InstanceFields.SetValue (__id, this, value);
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='encoder']"
		[Register ("encoder")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder Encoder {
			// Same read path as Decoder. The signature types the Java field as the Encoder
			// interface, and the result is wrapped as IEncoder.
			get {
				const string __id = "encoder.Lcom/solrolin/android/litr/codec/Encoder;";
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				const string __id = "encoder.Lcom/solrolin/android/litr/codec/Encoder;";
				// Same local-reference lifetime as the Decoder setter: create it, store it in the
				// Java field, then delete it in finally.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='mediaMuxer']"
		[Register ("mediaMuxer")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Xam.Plugin.SolroLin.LiTr.IO.IMediaTarget MediaMuxer {
			// The Java field is called mediaMuxer, but its signature declares the MediaTarget
			// type. The property's type follows that signature, not the field name.
			get {
				const string __id = "mediaMuxer.Lcom/solrolin/android/litr/io/MediaTarget;";
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.IO.IMediaTarget> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				const string __id = "mediaMuxer.Lcom/solrolin/android/litr/io/MediaTarget;";
				// Passing null stores Java null in the field, because ToLocalJniHandle gives zero
				// for null.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='mediaSource']"
		[Register ("mediaSource")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Xam.Plugin.SolroLin.LiTr.IO.IMediaSource MediaSource {
			// Reads the Java mediaSource field, which is typed as MediaSource, and wraps it as
			// IMediaSource. An unset field yields null.
			get {
				const string __id = "mediaSource.Lcom/solrolin/android/litr/io/MediaSource;";
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.IO.IMediaSource> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				const string __id = "mediaSource.Lcom/solrolin/android/litr/io/MediaSource;";
				// Same create, store, delete order as the other object setters. Skipping the
				// delete leaks one local reference per call.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='renderer']"
		[Register ("renderer")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer Renderer {
			// Reads the Java renderer field as IRenderer. The id carries the full Java type, so
			// renaming the type on the Java side breaks this lookup at runtime.
			get {
				const string __id = "renderer.Lcom/solrolin/android/litr/render/Renderer;";
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				const string __id = "renderer.Lcom/solrolin/android/litr/render/Renderer;";
				// Stores the renderer's handle into the Java field, then releases the temporary
				// local reference.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='sourceMediaSelection']"
		[Register ("sourceMediaSelection")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Xam.Plugin.SolroLin.LiTr.IO.MediaRange SourceMediaSelection {
			// MediaRange is wrapped as a class here, not an interface. GetObject returns a
			// MediaRange wrapper for the Java object held in the field.
			get {
				const string __id = "sourceMediaSelection.Lcom/solrolin/android/litr/io/MediaRange;";
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.IO.MediaRange> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				const string __id = "sourceMediaSelection.Lcom/solrolin/android/litr/io/MediaRange;";
				// Passing null clears the Java sourceMediaSelection field.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='targetFormat']"
		[Register ("targetFormat")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  global::Android.Media.MediaFormat TargetFormat {
			// Reads the Java targetFormat field directly. TargetMediaFormat, further down, calls a
			// Java getter instead, which a subclass may override, so the two can return different
			// objects.
			get {
				const string __id = "targetFormat.Landroid/media/MediaFormat;";
				return global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (_members.InstanceFields.GetObjectValue (__id, this).Handle, JniHandleOwnership.TransferLocalRef);
			} set {
				const string __id = "targetFormat.Landroid/media/MediaFormat;";
				// Writing here changes only the field. It does not go through any Java method a
				// subclass may have overridden.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/field[@name='targetTrackAdded']"
		[Register ("targetTrackAdded")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The getter and setter methods are preserved, which will preserve their type.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native method is registered by name, and does not require marshaling.")]
		protected  bool TargetTrackAdded {
			// "Z" is the JNI signature for a Java boolean. It is read as a primitive, so no
			// reference handling is needed.
			get {
				const string __id = "targetTrackAdded.Z";
				return _members.InstanceFields.GetBooleanValue (__id, this);
			}
			set {
				// Writes the flag straight into the Java field. Nothing needs releasing
				// afterwards.
				const string __id = "targetTrackAdded.Z";
				try {
					_members.InstanceFields.SetValue (__id, this, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// This is the class's only constructor, and it takes an existing Java handle, so it wraps
		/// a Java object rather than creating one. transfer tells the base whether the wrapper now
		/// owns javaReference.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		protected TrackTranscoder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached delegate for the Java-to-managed getDecoderName callback. It stays null until the
		/// handler is first asked for it.
		/// </summary>
		static Delegate? cb_getDecoderName;
		/// <summary>
		/// The Register attribute on DecoderName names this handler. The null check builds the
		/// wrapped delegate once and then returns the cached one.
		/// </summary>
		static Delegate GetGetDecoderNameHandler ()
		{
			if (cb_getDecoderName == null)
				cb_getDecoderName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDecoderName);
			return cb_getDecoderName;
		}

		/// <summary>
		/// Java calls this when getDecoderName runs on an object with a managed override.
		/// DoNotTransfer is used because the this-handle still belongs to the Java caller.
		/// </summary>
		static IntPtr n_GetDecoderName (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString turns the managed string into a new local Java string, which Java receives
			// as the return value. A null DecoderName comes back to Java as null.
			return global::Android.Runtime.JNIEnv.NewString (__this.DecoderName);
		}

		/// <summary>
		/// Virtual, so a managed subclass can replace it. The n_GetDecoderName callback above
		/// forwards Java's calls to that override.
		/// </summary>
		public virtual unsafe string? DecoderName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='getDecoderName', '']"
			[Register ("getDecoderName", "()Ljava/lang/String;", "GetGetDecoderNameHandler")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
			get {
				const string __id = "getDecoderName.()Ljava/lang/String;";
				try {
					// Calls the Java getter through _members, with no arguments.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetString copies the Java string into a managed string and releases the
					// local reference. A null Java result gives null.
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same lazy-cache pattern as cb_getDecoderName, for getEncoderName.
		/// </summary>
		static Delegate? cb_getEncoderName;
		static Delegate GetGetEncoderNameHandler ()
		{
			if (cb_getEncoderName == null)
				cb_getEncoderName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEncoderName);
			return cb_getEncoderName;
		}

		/// <summary>
		/// Forwards Java's getEncoderName call to the managed EncoderName. The string result is
		/// returned as a new local Java string.
		/// </summary>
		static IntPtr n_GetEncoderName (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.NewString (__this.EncoderName);
		}

		/// <summary>
		/// Virtual for the same reason as DecoderName. Overriding it changes what Java sees via
		/// n_GetEncoderName.
		/// </summary>
		public virtual unsafe string? EncoderName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='getEncoderName', '']"
			[Register ("getEncoderName", "()Ljava/lang/String;", "GetGetEncoderNameHandler")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
			get {
				const string __id = "getEncoderName.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef frees the Java string's local reference once it has been
					// copied to a managed string.
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cache for the getProgress callback. Its marshal shape is _PP_F: env and this pointers
		/// in, float out.
		/// </summary>
		static Delegate? cb_getProgress;
		static Delegate GetGetProgressHandler ()
		{
			if (cb_getProgress == null)
				cb_getProgress = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetProgress);
			return cb_getProgress;
		}

		/// <summary>
		/// Returns the managed float as-is. Primitives cross JNI without any handle conversion.
		/// </summary>
		static float n_GetProgress (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.Progress;
		}

		/// <summary>
		/// "()F" means no arguments and a Java float result.
		/// </summary>
		public virtual unsafe float Progress {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='getProgress', '']"
			[Register ("getProgress", "()F", "GetGetProgressHandler")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
			get {
				const string __id = "getProgress.()F";
				try {
					// Uses the float variant of the call. The JNI result needs no conversion.
					float __rm = _members.InstanceMethods.InvokeVirtualSingleMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		/// <summary>
		/// Cache for the getSourceTrack callback. Its marshal shape is _PP_I: env and this pointers
		/// in, int out.
		/// </summary>
		static Delegate? cb_getSourceTrack;
		static Delegate GetGetSourceTrackHandler ()
		{
			if (cb_getSourceTrack == null)
				cb_getSourceTrack = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetSourceTrack);
			return cb_getSourceTrack;
		}

		/// <summary>
		/// Hands the managed SourceTrack value straight back to Java as a JNI int.
		/// </summary>
		static int n_GetSourceTrack (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.SourceTrack;
		}

		/// <summary>
		/// Comes from the Java getter, not from a field. Compare it with NoSelectedTrack (-1),
		/// which shares its value with UndefinedValue.
		/// </summary>
		public virtual unsafe int SourceTrack {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='getSourceTrack', '']"
			[Register ("getSourceTrack", "()I", "GetGetSourceTrackHandler")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
			get {
				const string __id = "getSourceTrack.()I";
				try {
					int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		/// <summary>
		/// Cache for the getTargetMediaFormat callback. _PP_L means it returns an object reference.
		/// </summary>
		static Delegate? cb_getTargetMediaFormat;
		static Delegate GetGetTargetMediaFormatHandler ()
		{
			if (cb_getTargetMediaFormat == null)
				cb_getTargetMediaFormat = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetTargetMediaFormat);
			return cb_getTargetMediaFormat;
		}

		/// <summary>
		/// ToLocalJniHandle gives Java a new local reference to the managed override's MediaFormat,
		/// or zero (Java null) when the override returns null.
		/// </summary>
		static IntPtr n_GetTargetMediaFormat (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.TargetMediaFormat);
		}

		/// <summary>
		/// May differ from the TargetFormat field, because a subclass can override either this
		/// getter or the Java method.
		/// </summary>
		public virtual unsafe global::Android.Media.MediaFormat? TargetMediaFormat {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='getTargetMediaFormat', '']"
			[Register ("getTargetMediaFormat", "()Landroid/media/MediaFormat;", "GetGetTargetMediaFormatHandler")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
			get {
				const string __id = "getTargetMediaFormat.()Landroid/media/MediaFormat;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Wraps the returned Java MediaFormat and takes ownership of its local
					// reference. A null result gives null.
					return global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cache for the getTargetTrack callback, which returns an int.
		/// </summary>
		static Delegate? cb_getTargetTrack;
		static Delegate GetGetTargetTrackHandler ()
		{
			if (cb_getTargetTrack == null)
				cb_getTargetTrack = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTargetTrack);
			return cb_getTargetTrack;
		}

		/// <summary>
		/// Passes the managed TargetTrack value back to Java unchanged.
		/// </summary>
		static int n_GetTargetTrack (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.TargetTrack;
		}

		/// <summary>
		/// Read through the Java getter, so a Java-side subclass override is honoured.
		/// </summary>
		public virtual unsafe int TargetTrack {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='getTargetTrack', '']"
			[Register ("getTargetTrack", "()I", "GetGetTargetTrackHandler")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
			get {
				const string __id = "getTargetTrack.()I";
				try {
					int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		/// <summary>
		/// Cache for the addMissingMetadata callback. _PPLL_L means two object arguments and an
		/// object result.
		/// </summary>
		static Delegate? cb_addMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_;
		static Delegate GetAddMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Handler ()
		{
			if (cb_addMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_ == null)
				cb_addMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_AddMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_);
			return cb_addMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_;
		}

		/// <summary>
		/// Both MediaFormat arguments are wrapped with DoNotTransfer because the Java caller still
		/// owns them. Null handles become null arguments.
		/// </summary>
		static IntPtr n_AddMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sourceMediaFormat, IntPtr native_targetMediaFormat)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Media.MediaFormat? sourceMediaFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_sourceMediaFormat, JniHandleOwnership.DoNotTransfer);
			global::Android.Media.MediaFormat? targetMediaFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetMediaFormat, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.AddMissingMetadata (sourceMediaFormat, targetMediaFormat);
			// Returns a new local reference to the override's result, which Java takes as the
			// method's return value.
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='addMissingMetadata', '[Landroid/media/MediaFormat;, Landroid/media/MediaFormat;]']"
		[Register ("addMissingMetadata", "(Landroid/media/MediaFormat;Landroid/media/MediaFormat;)Landroid/media/MediaFormat;", "GetAddMissingMetadata_Landroid_media_MediaFormat_Landroid_media_MediaFormat_Handler")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
		protected virtual unsafe global::Android.Media.MediaFormat AddMissingMetadata (global::Android.Media.MediaFormat? sourceMediaFormat, global::Android.Media.MediaFormat? targetMediaFormat)
		{
			// The id includes the full signature: two MediaFormat parameters returning
			// MediaFormat.
			const string __id = "addMissingMetadata.(Landroid/media/MediaFormat;Landroid/media/MediaFormat;)Landroid/media/MediaFormat;";
			try {
				// Two stack-allocated argument slots, one per parameter, in the Java parameter
				// order. Nothing here needs freeing.
				var __args = stackalloc JniArgumentValue [2];
				// A null argument is passed as a zero handle, so Java receives null rather than an
				// error from here.
				__args [0] = new JniArgumentValue (((object?) sourceMediaFormat) == null ? IntPtr.Zero : ((global::Java.Lang.Object) sourceMediaFormat).Handle);
				__args [1] = new JniArgumentValue (((object?) targetMediaFormat) == null ? IntPtr.Zero : ((global::Java.Lang.Object) targetMediaFormat).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The `!` only silences the nullability warning. If Java returns null, this method
				// returns null despite its non-nullable return type.
				return global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps both wrappers reachable until the JNI call has finished, so their handles
				// cannot be released while Java is still using them.
				GC.KeepAlive (sourceMediaFormat);
				GC.KeepAlive (targetMediaFormat);
			}
		}

		/// <summary>
		/// Cache for the advanceToNextTrack callback, which returns an int.
		/// </summary>
		static Delegate? cb_advanceToNextTrack;
		static Delegate GetAdvanceToNextTrackHandler ()
		{
			if (cb_advanceToNextTrack == null)
				cb_advanceToNextTrack = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_AdvanceToNextTrack);
			return cb_advanceToNextTrack;
		}

		/// <summary>
		/// Forwards Java's advanceToNextTrack to the managed method, which may be a subclass
		/// override.
		/// </summary>
		static int n_AdvanceToNextTrack (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.AdvanceToNextTrack ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='advanceToNextTrack', '()I']"
		[Register ("advanceToNextTrack", "()I", "GetAdvanceToNextTrackHandler")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
		protected virtual unsafe int AdvanceToNextTrack ()
		{
			const string __id = "advanceToNextTrack.()I";
			try {
				// Calls the Java method and returns its int result unchanged.
				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Cache for the processNextFrame callback. Java calls it for managed subclasses, since the
		/// member is abstract on the managed side.
		/// </summary>
		static Delegate? cb_processNextFrame;
		static Delegate GetProcessNextFrameHandler ()
		{
			if (cb_processNextFrame == null)
				cb_processNextFrame = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_ProcessNextFrame);
			return cb_processNextFrame;
		}

		/// <summary>
		/// Dispatches to the concrete ProcessNextFrame that the managed subclass must provide. The
		/// int result goes back to Java as-is.
		/// </summary>
		static int n_ProcessNextFrame (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ProcessNextFrame ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='processNextFrame', '()I']"
		[Register ("processNextFrame", "()I", "GetProcessNextFrameHandler")]
		public abstract int ProcessNextFrame ();

		/// <summary>
		/// Cache for the start callback. _PP_V means no arguments and no return value.
		/// </summary>
		static Delegate? cb_start;
		static Delegate GetStartHandler ()
		{
			if (cb_start == null)
				cb_start = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Start);
			return cb_start;
		}

		/// <summary>
		/// Runs the managed subclass's Start when Java calls start() on the object.
		/// </summary>
		static void n_Start (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Start ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='start', '()V']"
		[Register ("start", "()V", "GetStartHandler")]
		public abstract void Start ();

		/// <summary>
		/// Cache for the stop callback, with the same void shape as start.
		/// </summary>
		static Delegate? cb_stop;
		static Delegate GetStopHandler ()
		{
			if (cb_stop == null)
				cb_stop = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Stop);
			return cb_stop;
		}

		/// <summary>
		/// Runs the managed subclass's Stop when Java calls stop() on the object.
		/// </summary>
		static void n_Stop (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Stop ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='stop', '()V']"
		[Register ("stop", "()V", "GetStopHandler")]
		public abstract void Stop ();
	}
}
