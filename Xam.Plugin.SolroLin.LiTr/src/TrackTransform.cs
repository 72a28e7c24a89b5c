/*
 * Exposes a Java track-transform object and its builder to managed code through JNI. Each C#
 * property or method forwards to the Java method of the same name, and any returned Java reference
 * is wrapped in a managed peer. A caller creates a Builder from a media source, a source track
 * index and a media target, then chains the setters for decoder, encoder, renderer, target format
 * and target track. Build then returns a TrackTransform whose getters read those values back from
 * Java. Each class keeps its JNI lookup state in a static _members table keyed by its Java class
 * name, and the n_ methods with their cached cb_ delegates let Java call into managed overrides of
 * the virtual members.
 */
using System;
using System.Text;
using Android.Media;
using Android.Runtime;
using Java.Interop;
using Xam.Plugin.SolroLin.LiTr.Codec;
using Xam.Plugin.SolroLin.LiTr.IO;
using Xam.Plugin.SolroLin.LiTr.Render;

namespace Xam.Plugin.SolroLin.LiTr
{
	/// <summary>
	/// <para>Describes single track transformation. Track can be passed through, decoded and rendered, or transcoded.</para>
	/// </summary>
	/// <remarks>
	///  <para>Describes single track transformation. Track can be passed through, decoded and rendered, or transcoded.</para>
	/// </remarks>
	/// <since version="Added in version 0.1.0" />
	[global::Android.Runtime.Register ("com/solrolin/android/litr/TrackTransform", DoNotGenerateAcw=true)]
	public class TrackTransform : global::Java.Lang.Object {

		/// <summary>
		/// Handle of the Java class that _members resolved; `new` hides the inherited class_ref, so
		/// code in this assembly gets the TrackTransform class here and not the base class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// <para>Describes single track transformation. Track can be passed through, decoded and rendered, or transcoded.</para>
		/// </summary>
		/// <remarks>
		///  <para>Describes single track transformation. Track can be passed through, decoded and rendered, or transcoded.</para>
		/// </remarks>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returning this class's own table makes the inherited Java.Lang.Object machinery
			// resolve members against the TrackTransform Java class rather than java/lang/Object.
			get { return _members; }
		}

		/// <summary>
		/// Reads the same _members table as JniPeerMembers, so the class handle the runtime
		/// compares against always matches the one the invoke helpers use.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type this binding stands for; a managed subclass has a different runtime
		/// type, which is how the runtime recognizes that an instance is a subclass of this
		/// binding.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected TrackTransform (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

#pragma warning disable 0169
		static Delegate cb_getDecoder;
#pragma warning restore 0169

		/// <summary>
		/// Named as the third argument of the Register attribute on Decoder's getter; the runtime
		/// calls it by that name when a managed subclass overrides Decoder and Java needs a native
		/// entry for getDecoder.
		/// </summary>
		static Delegate GetGetDecoderHandler ()
		{
			// Built once and then reused; JNINativeWrapper wraps n_GetDecoder so a managed
			// exception goes through the runtime's unhandled-exception handling instead of
			// unwinding across the JNI boundary.
			if (cb_getDecoder == null)
				cb_getDecoder = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDecoder);
			return cb_getDecoder;
		}

		/// <summary>
		/// Java passes its environment pointer and the receiving object. native__this is looked up
		/// with DoNotTransfer because Java still owns that reference. The managed Decoder is then
		/// read and returned as a fresh local reference, or zero when it is null.
		/// </summary>
		static IntPtr n_GetDecoder (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Decoder);
		}

		/// <summary>
		/// <para>All codec-related details.Decoder contained in the transform</para>
		/// </summary>
		/// <value>
		/// <para><format type="text/html"><a href="https://developer.android.com/reference/com/solrolin/android/litr/codec/Decoder">Decoder</a></format></para>
		/// </value>
		/// <remarks><para>All codec-related details.Decoder contained in the transform</para>
		/// <para tool="javadoc-to-api-doc">All codec-related details.Decoder contained in the transform</para></remarks>
		public unsafe virtual global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder? Decoder {
			// Binds the getter to Java getDecoder: "()" means no arguments, and the L...; part is
			// the object return type.
			[global::Android.Runtime.Register ("getDecoder", "()Lcom/solrolin/android/litr/codec/Decoder;", "GetGetDecoderHandler")]
			get {
				// The id joins the Java method name and its JNI signature with a dot; _members
				// resolves it against the TrackTransform Java class.
				const string __id = "getDecoder.()Lcom/solrolin/android/litr/codec/Decoder;";
				// Dispatches virtually when this is exactly TrackTransform and non-virtually for a
				// managed subclass, so a subclass override that calls base.Decoder reaches the
				// Java code instead of recursing into itself.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef gives the returned local reference to GetObject, which reuses
				// any existing wrapper for that Java object or creates one; a null Java result
				// yields null.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Lazily filled delegate for the getEncoder callback, set up the same way as
		/// cb_getDecoder.
		/// </summary>
		static Delegate cb_getEncoder;
#pragma warning restore 0169

		static Delegate GetGetEncoderHandler ()
		{
			if (cb_getEncoder == null)
				cb_getEncoder = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetEncoder);
			return cb_getEncoder;
		}

		/// <summary>
		/// Reverse path for getEncoder: looks up the managed instance without taking ownership,
		/// reads Encoder, and returns a new local reference or zero for null.
		/// </summary>
		static IntPtr n_GetEncoder (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Encoder);
		}

		/// <summary>
		/// <para>Encoder contained in the transform</para>
		/// </summary>
		/// <value>
		/// <para><format type="text/html"><a href="https://developer.android.com/reference/com/solrolin/android/litr/codec/Encoder">Encoder</a></format></para>
		/// </value>
		/// <remarks><para>Encoder contained in the transform</para>
		/// <para tool="javadoc-to-api-doc">Encoder contained in the transform</para></remarks>
		public unsafe virtual global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder? Encoder {
			[global::Android.Runtime.Register ("getEncoder", "()Lcom/solrolin/android/litr/codec/Encoder;", "GetGetEncoderHandler")]
			get {
				const string __id = "getEncoder.()Lcom/solrolin/android/litr/codec/Encoder;";
				// No arguments are passed, so the argument pointer is null; the Java method's
				// result comes back as a local reference.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached callback delegate for getMediaSource, created on first request by
		/// GetGetMediaSourceHandler.
		/// </summary>
		static Delegate cb_getMediaSource;
#pragma warning restore 0169

		static Delegate GetGetMediaSourceHandler ()
		{
			if (cb_getMediaSource == null)
				cb_getMediaSource = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMediaSource);
			return cb_getMediaSource;
		}

		static IntPtr n_GetMediaSource (IntPtr jnienv, IntPtr native__this)
		{
			// Lets a Java caller reach a managed override of MediaSource; the result becomes a
			// local reference that Java then owns.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).MediaSource);
		}

		/// <summary>
		/// <para>Media source for that track</para>
		/// </summary>
		/// <returns>
		/// <para><format type="text/html"><a href="https://developer.android.com/reference/com/solrolin/android/litr/io/MediaSource">MediaSource</a></format></para>
		/// <para>Media source for that track </para>
		/// </returns>
		/// <remarks><para>Media source for that track</para>
		/// <para tool="javadoc-to-api-doc">Media source for that track </para></remarks>
		public unsafe virtual global::Xam.Plugin.SolroLin.LiTr.IO.IMediaSource? MediaSource {
			[global::Android.Runtime.Register ("getMediaSource", "()Lcom/solrolin/android/litr/io/MediaSource;", "GetGetMediaSourceHandler")]
			get {
				const string __id = "getMediaSource.()Lcom/solrolin/android/litr/io/MediaSource;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned source as IMediaSource; a null Java reference gives null.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.IO.IMediaSource> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached callback delegate for getMediaTarget, filled on first use.
		/// </summary>
		static Delegate cb_getMediaTarget;
#pragma warning restore 0169

		static Delegate GetGetMediaTargetHandler ()
		{
			if (cb_getMediaTarget == null)
				cb_getMediaTarget = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMediaTarget);
			return cb_getMediaTarget;
		}

		static IntPtr n_GetMediaTarget (IntPtr jnienv, IntPtr native__this)
		{
			// Java-to-managed bridge for MediaTarget, following the same lookup-then-convert steps
			// as n_GetDecoder.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).MediaTarget);
		}

		/// <summary>
		/// <para>Media target for that track</para>
		/// </summary>
		/// <value>
		/// <para><format type="text/html"><a href="https://developer.android.com/reference/com/solrolin/android/litr/io/MediaTarget">MediaTarget</a></format></para>
		/// </value>
		/// <remarks><para>Media target for that track</para>
		/// <para tool="javadoc-to-api-doc">Media target for that track </para></remarks>
		public unsafe virtual global::Xam.Plugin.SolroLin.LiTr.IO.IMediaTarget? MediaTarget {
			[global::Android.Runtime.Register ("getMediaTarget", "()Lcom/solrolin/android/litr/io/MediaTarget;", "GetGetMediaTargetHandler")]
			get {
				const string __id = "getMediaTarget.()Lcom/solrolin/android/litr/io/MediaTarget;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Ownership of the local reference moves to the wrapper, so nothing here deletes
				// it separately.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.IO.IMediaTarget> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached callback delegate for getRenderer, created on first request.
		/// </summary>
		static Delegate cb_getRenderer;
#pragma warning restore 0169

		static Delegate GetGetRendererHandler ()
		{
			if (cb_getRenderer == null)
				cb_getRenderer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRenderer);
			return cb_getRenderer;
		}

		static IntPtr n_GetRenderer (IntPtr jnienv, IntPtr native__this)
		{
			// Returns the managed Renderer as a local JNI handle, or zero when it is null.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Renderer);
		}

		/// <summary>
		/// <para>Renderer contained in the transform that used to render track to an intermediate <see cref="T:Android.Views.Surface" /> </para>
		/// </summary>
		/// <value>
		/// <para><format type="text/html"><a href="https://developer.android.com/reference/com/solrolin/android/litr/render/Renderer">Renderer</a></format></para>
		/// </value>
		/// <remarks><para>Renderer contained in the transform that used to render track to an intermediate   </para>
		/// <para tool="javadoc-to-api-doc">Renderer contained in the transform that used to render track to an intermediate <see cref="T:Android.Views.Surface" /> </para></remarks>
		public unsafe virtual global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer? Renderer {
			[global::Android.Runtime.Register ("getRenderer", "()Lcom/solrolin/android/litr/render/Renderer;", "GetGetRendererHandler")]
			get {
				const string __id = "getRenderer.()Lcom/solrolin/android/litr/render/Renderer;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the result as IRenderer; one Java object maps to one wrapper, so repeated
				// reads can return the same managed instance.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached delegate for getSourceTrack; its signature returns int rather than a handle.
		/// </summary>
		static Delegate cb_getSourceTrack;
#pragma warning restore 0169

		static Delegate GetGetSourceTrackHandler ()
		{
			if (cb_getSourceTrack == null)
				cb_getSourceTrack = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSourceTrack);
			return cb_getSourceTrack;
		}

		static int n_GetSourceTrack (IntPtr jnienv, IntPtr native__this)
		{
			// A Java int crosses JNI by value, so the property's value is returned directly with
			// no handle conversion.
			return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).SourceTrack;
		}

		/// <summary>
		/// <para>number of source track, which can be obtained via <see cref="P:Xam.Plugin.SolroLin.LiTr.MediaTarget." /> </para>
		/// </summary>
		/// <value>
		/// <para><c>int</c></para>
		/// </value>
		/// <remarks><para>number of source track, which can be obtained via   </para>
		/// <para tool="javadoc-to-api-doc">number of source track, which can be obtained via <see cref="P:Xam.Plugin.SolroLin.LiTr.MediaTarget." /> </para></remarks>
		public unsafe virtual int SourceTrack {
			// "()I" means no arguments and an int result.
			[global::Android.Runtime.Register ("getSourceTrack", "()I", "GetGetSourceTrackHandler")]
			get {
				const string __id = "getSourceTrack.()I";
				// The int helper returns the Java value itself, so this getter needs no reference
				// handling, and no exception is possible from a null result.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached delegate for getTargetFormat, built on first use.
		/// </summary>
		static Delegate cb_getTargetFormat;
#pragma warning restore 0169

		static Delegate GetGetTargetFormatHandler ()
		{
			if (cb_getTargetFormat == null)
				cb_getTargetFormat = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTargetFormat);
			return cb_getTargetFormat;
		}

		static IntPtr n_GetTargetFormat (IntPtr jnienv, IntPtr native__this)
		{
			// Hands the managed TargetFormat back to Java as a local reference, or zero when there
			// is none.
			return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).TargetFormat);
		}

		/// <summary>
		/// <para>Desired properties of the output track</para>
		/// </summary>
		/// <value>
		/// <para><format type="text/html"><a href="http://developer.android.com/reference/android/media/MediaFormat.html">MediaFormat</a></format></para>
		/// </value>
		/// <remarks><para>Desired properties of the output track</para>
		/// <para tool="javadoc-to-api-doc">Desired properties of the output track</para></remarks>
		public unsafe virtual global::Android.Media.MediaFormat? TargetFormat {
			[global::Android.Runtime.Register ("getTargetFormat", "()Landroid/media/MediaFormat;", "GetGetTargetFormatHandler")]
			get {
				const string __id = "getTargetFormat.()Landroid/media/MediaFormat;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// MediaFormat is a platform class, so GetObject produces the Android.Media binding
				// type rather than a type from this library.
				return global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached delegate for getTargetTrack, whose callback returns int.
		/// </summary>
		static Delegate cb_getTargetTrack;
#pragma warning restore 0169

		static Delegate GetGetTargetTrackHandler ()
		{
			if (cb_getTargetTrack == null)
				cb_getTargetTrack = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTargetTrack);
			return cb_getTargetTrack;
		}

		static int n_GetTargetTrack (IntPtr jnienv, IntPtr native__this)
		{
			// Returns the managed override's int directly to Java.
			return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).TargetTrack;
		}

		/// <summary>
		/// <para>number of target track, affects the order of tracks written to the output file by target</para>
		/// </summary>
		/// <value>
		/// <para><c>int</c></para>
		/// </value>
		/// <remarks><para>number of target track, affects the order of tracks written to the output file by target</para>
		/// <para tool="javadoc-to-api-doc">number of target track, affects the order of tracks written to the output file by target</para></remarks>
		public unsafe virtual int TargetTrack {
			[global::Android.Runtime.Register ("getTargetTrack", "()I", "GetGetTargetTrackHandler")]
			get {
				const string __id = "getTargetTrack.()I";
				// The value comes straight from Java as an int.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// Lookup table for the outer class, created once at type initialization; every
		/// "name.signature" id above is resolved against this Java class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/TrackTransform", typeof (TrackTransform));

		/// <summary>
		/// <para>This is a helper class that allows to compose <see cref="T:Xam.Plugin.SolroLin.LiTr.TrackTransform" /> s.</para>
		/// </summary>
		/// <remarks>
		///  <para>This is a helper class that allows to compose <see cref="T:Xam.Plugin.SolroLin.LiTr.TrackTransform" /> s.</para>
		/// </remarks>
		/// <since version="Added in version 0.1.0" />
		[global::Android.Runtime.Register ("com/solrolin/android/litr/TrackTransform$Builder", DoNotGenerateAcw=true)]
		public class Builder : global::Java.Lang.Object {

			/// <summary>
			/// Handle of the nested Java Builder class; `new` hides the outer class's class_ref,
			/// which names TrackTransform itself.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// <para>This is a helper class that allows to compose <see cref="T:Xam.Plugin.SolroLin.LiTr.TrackTransform" /> s.</para>
			/// </summary>
			/// <remarks>
			///  <para>This is a helper class that allows to compose <see cref="T:Xam.Plugin.SolroLin.LiTr.TrackTransform" /> s.</para>
			/// </remarks>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				// The builder's own table, so its members resolve against the nested Java class
				// and not the outer one.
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
			/// Wraps an existing Java builder, for example the one a setter returns, without
			/// running a Java constructor.
			/// </summary>
			protected Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Binds to the Java constructor taking a MediaSource, an int track index and a
			/// MediaTarget, in that order.
			/// </summary>
			[global::Android.Runtime.Register (".ctor", "(Lcom/solrolin/android/litr/io/MediaSource;ILcom/solrolin/android/litr/io/MediaTarget;)V", "")]
			public unsafe Builder (global::Xam.Plugin.SolroLin.LiTr.IO.IMediaSource? mediaSource, int sourceTrack, global::Xam.Plugin.SolroLin.LiTr.IO.IMediaTarget? mediaTarget) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// A nonzero handle means the Java object already exists and the runtime is only
				// building its managed peer, so creating a second Java instance is skipped.
				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				try {
					// Three argument slots on the stack, in the order of the JNI signature.
					JniArgumentValue* __args = stackalloc JniArgumentValue [3];
					// A null source is sent as a zero handle, which Java receives as null.
					__args [0] = new JniArgumentValue (mediaSource == null ? IntPtr.Zero : ((global::Java.Lang.Object) mediaSource).Handle);
					// The track index is passed by value; for example, 1 reaches Java as the int 1
					// with no conversion.
					__args [1] = new JniArgumentValue (sourceTrack);
					__args [2] = new JniArgumentValue (mediaTarget == null ? IntPtr.Zero : ((global::Java.Lang.Object) mediaTarget).Handle);
					// Passing the runtime type lets a managed subclass get its own Java
					// counterpart class instead of the base Builder class.
					var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/solrolin/android/litr/io/MediaSource;ILcom/solrolin/android/litr/io/MediaTarget;)V", ((object) this).GetType (), __args);
					// The new object's local reference is bound to this wrapper before
					// FinishCreateInstance runs, so a constructor that calls back into managed
					// overrides finds this wrapper already attached.
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Lcom/solrolin/android/litr/io/MediaSource;ILcom/solrolin/android/litr/io/MediaTarget;)V", this, __args);
				} finally {
					// Keeps both wrappers reachable until the constructor call returns, so a
					// collection cannot release the handles copied into __args while Java still
					// uses them.
					GC.KeepAlive (mediaSource);
					GC.KeepAlive (mediaTarget);
				}
			}

#pragma warning disable 0169
			/// <summary>
			/// Cached callback delegate for build, created on first request.
			/// </summary>
			static Delegate cb_build;
#pragma warning restore 0169

			static Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Build);
				return cb_build;
			}

			static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				// Lets a Java caller reach a managed override of Build and returns the built
				// transform as a local reference.
				return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Build ());
			}

			[global::Android.Runtime.Register ("build", "()Lcom/solrolin/android/litr/TrackTransform;", "GetBuildHandler")]
			public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.TrackTransform Build ()
			{
				const string __id = "build.()Lcom/solrolin/android/litr/TrackTransform;";

				// Java assembles the TrackTransform from whatever the setters stored; no arguments
				// are passed.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The `!` only quiets the nullable warning; GetObject still gives null if Java
				// returned null.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

#pragma warning disable 0169
			/// <summary>
			/// Cached delegate for the setDecoder callback; the long name carries the parameter
			/// type so overloads keep distinct fields.
			/// </summary>
			static Delegate cb_setDecoder_Lcom_solrolin_android_litr_codec_Decoder_;
#pragma warning restore 0169

			static Delegate GetSetDecoder_Lcom_solrolin_android_litr_codec_Decoder_Handler ()
			{
				if (cb_setDecoder_Lcom_solrolin_android_litr_codec_Decoder_ == null)
					cb_setDecoder_Lcom_solrolin_android_litr_codec_Decoder_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetDecoder_Lcom_solrolin_android_litr_codec_Decoder_);
				return cb_setDecoder_Lcom_solrolin_android_litr_codec_Decoder_;
			}

			/// <summary>
			/// Both incoming references are looked up with DoNotTransfer because Java keeps
			/// ownership of them; the Builder returned by the managed SetDecoder goes back as a new
			/// local reference.
			/// </summary>
			static IntPtr n_SetDecoder_Lcom_solrolin_android_litr_codec_Decoder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_decoder)
			{
				global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder? decoder = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder> (native_decoder, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetDecoder (decoder));
			}

			/// <summary>
			/// The signature takes a Decoder and returns the Builder, which is what allows calls to
			/// be chained.
			/// </summary>
			[global::Android.Runtime.Register ("setDecoder", "(Lcom/solrolin/android/litr/codec/Decoder;)Lcom/solrolin/android/litr/TrackTransform$Builder;", "GetSetDecoder_Lcom_solrolin_android_litr_codec_Decoder_Handler")]
			public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder? SetDecoder (global::Xam.Plugin.SolroLin.LiTr.Codec.IDecoder? decoder)
			{
				const string __id = "setDecoder.(Lcom/solrolin/android/litr/codec/Decoder;)Lcom/solrolin/android/litr/TrackTransform$Builder;";

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null decoder is sent as a zero handle, so Java receives null.
					__args [0] = new JniArgumentValue (decoder == null ? IntPtr.Zero : ((global::Java.Lang.Object) decoder).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					// When Java returns the same builder object, GetObject yields this existing
					// wrapper, so chained calls keep working on one builder.
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Runs even if the Java call throws, keeping the decoder wrapper alive for the
					// whole call.
					GC.KeepAlive (decoder);
				}
			}

#pragma warning disable 0169
			/// <summary>
			/// Cached delegate for the setEncoder callback, filled on first use.
			/// </summary>
			static Delegate cb_setEncoder_Lcom_solrolin_android_litr_codec_Encoder_;
#pragma warning restore 0169

			static Delegate GetSetEncoder_Lcom_solrolin_android_litr_codec_Encoder_Handler ()
			{
				if (cb_setEncoder_Lcom_solrolin_android_litr_codec_Encoder_ == null)
					cb_setEncoder_Lcom_solrolin_android_litr_codec_Encoder_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetEncoder_Lcom_solrolin_android_litr_codec_Encoder_);
				return cb_setEncoder_Lcom_solrolin_android_litr_codec_Encoder_;
			}

			static IntPtr n_SetEncoder_Lcom_solrolin_android_litr_codec_Encoder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_encoder)
			{
				global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// The encoder argument is wrapped without taking ownership; a zero handle from
				// Java becomes null.
				global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder? encoder = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder> (native_encoder, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetEncoder (encoder));
			}

			[global::Android.Runtime.Register ("setEncoder", "(Lcom/solrolin/android/litr/codec/Encoder;)Lcom/solrolin/android/litr/TrackTransform$Builder;", "GetSetEncoder_Lcom_solrolin_android_litr_codec_Encoder_Handler")]
			public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder? SetEncoder (global::Xam.Plugin.SolroLin.LiTr.Codec.IEncoder? encoder)
			{
				const string __id = "setEncoder.(Lcom/solrolin/android/litr/codec/Encoder;)Lcom/solrolin/android/litr/TrackTransform$Builder;";

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Encoder counterpart of the decoder argument: null becomes a zero handle.
					__args [0] = new JniArgumentValue (encoder == null ? IntPtr.Zero : ((global::Java.Lang.Object) encoder).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the encoder wrapper alive until Java has finished with its handle.
					GC.KeepAlive (encoder);
				}
			}

#pragma warning disable 0169
			/// <summary>
			/// Cached delegate for the setRenderer callback.
			/// </summary>
			static Delegate cb_setRenderer_Lcom_solrolin_android_litr_render_Renderer_;
#pragma warning restore 0169

			static Delegate GetSetRenderer_Lcom_solrolin_android_litr_render_Renderer_Handler ()
			{
				if (cb_setRenderer_Lcom_solrolin_android_litr_render_Renderer_ == null)
					cb_setRenderer_Lcom_solrolin_android_litr_render_Renderer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetRenderer_Lcom_solrolin_android_litr_render_Renderer_);
				return cb_setRenderer_Lcom_solrolin_android_litr_render_Renderer_;
			}

			static IntPtr n_SetRenderer_Lcom_solrolin_android_litr_render_Renderer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_renderer)
			{
				global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer? renderer = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer> (native_renderer, JniHandleOwnership.DoNotTransfer);
				// Calls the managed SetRenderer, which a subclass may override, and returns its
				// Builder result to Java.
				return JNIEnv.ToLocalJniHandle (__this.SetRenderer (renderer));
			}

			[global::Android.Runtime.Register ("setRenderer", "(Lcom/solrolin/android/litr/render/Renderer;)Lcom/solrolin/android/litr/TrackTransform$Builder;", "GetSetRenderer_Lcom_solrolin_android_litr_render_Renderer_Handler")]
			public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder? SetRenderer (global::Xam.Plugin.SolroLin.LiTr.Render.IRenderer? renderer)
			{
				const string __id = "setRenderer.(Lcom/solrolin/android/litr/render/Renderer;)Lcom/solrolin/android/litr/TrackTransform$Builder;";

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null renderer is passed to Java as null.
					__args [0] = new JniArgumentValue (renderer == null ? IntPtr.Zero : ((global::Java.Lang.Object) renderer).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					GC.KeepAlive (renderer);
				}
			}

#pragma warning disable 0169
			/// <summary>
			/// Cached delegate for the setTargetFormat callback.
			/// </summary>
			static Delegate cb_setTargetFormat_Landroid_media_MediaFormat_;
#pragma warning restore 0169

			static Delegate GetSetTargetFormat_Landroid_media_MediaFormat_Handler ()
			{
				if (cb_setTargetFormat_Landroid_media_MediaFormat_ == null)
					cb_setTargetFormat_Landroid_media_MediaFormat_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetTargetFormat_Landroid_media_MediaFormat_);
				return cb_setTargetFormat_Landroid_media_MediaFormat_;
			}

			static IntPtr n_SetTargetFormat_Landroid_media_MediaFormat_ (IntPtr jnienv, IntPtr native__this, IntPtr native_targetFormat)
			{
				global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Wraps the incoming MediaFormat as the platform binding type, or null for a zero
				// handle.
				global::Android.Media.MediaFormat? targetFormat = global::Java.Lang.Object.GetObject<global::Android.Media.MediaFormat> (native_targetFormat, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetTargetFormat (targetFormat));
			}

			[global::Android.Runtime.Register ("setTargetFormat", "(Landroid/media/MediaFormat;)Lcom/solrolin/android/litr/TrackTransform$Builder;", "GetSetTargetFormat_Landroid_media_MediaFormat_Handler")]
			public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder? SetTargetFormat (global::Android.Media.MediaFormat? targetFormat)
			{
				const string __id = "setTargetFormat.(Landroid/media/MediaFormat;)Lcom/solrolin/android/litr/TrackTransform$Builder;";

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Sends the format's handle, or a zero handle, as the single argument.
					__args [0] = new JniArgumentValue (targetFormat == null ? IntPtr.Zero : ((global::Java.Lang.Object) targetFormat).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Holds the format wrapper until the Java call has returned.
					GC.KeepAlive (targetFormat);
				}
			}

#pragma warning disable 0169
			/// <summary>
			/// Cached delegate for setTargetTrack; the _I suffix stands for its single int
			/// parameter.
			/// </summary>
			static Delegate cb_setTargetTrack_I;
#pragma warning restore 0169

			static Delegate GetSetTargetTrack_IHandler ()
			{
				if (cb_setTargetTrack_I == null)
					cb_setTargetTrack_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetTargetTrack_I);
				return cb_setTargetTrack_I;
			}

			static IntPtr n_SetTargetTrack_I (IntPtr jnienv, IntPtr native__this, int targetTrack)
			{
				// Receives the int straight from Java, forwards it to the managed SetTargetTrack,
				// and returns the resulting Builder as a local reference.
				return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetTargetTrack (targetTrack));
			}

			[global::Android.Runtime.Register ("setTargetTrack", "(I)Lcom/solrolin/android/litr/TrackTransform$Builder;", "GetSetTargetTrack_IHandler")]
			public virtual unsafe global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder SetTargetTrack (int targetTrack)
			{
				const string __id = "setTargetTrack.(I)Lcom/solrolin/android/litr/TrackTransform$Builder;";

				// The only argument is an int, so no object handle is built and there is nothing
				// to keep alive, hence no try/finally block.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (targetTrack);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The `!` marks the result as non-null for the compiler; the value is whatever
				// GetObject produced.
				return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.TrackTransform.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}

			/// <summary>
			/// The builder's own lookup table; `$` separates the outer and nested class in the Java
			/// name.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/TrackTransform$Builder", typeof (Builder));
		}
	}
}
