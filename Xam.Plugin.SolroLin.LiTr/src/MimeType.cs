using System;
using System.Linq;
using Android.Runtime;
using Java.Interop;
using Xam.Plugin.SolroLin.LiTr.Codec;
using Xam.Plugin.SolroLin.LiTr.IO;
using Xam.Plugin.SolroLin.LiTr.Render;

namespace Xam.Plugin.SolroLin.LiTr
{
	/// <summary>
	/// <para>Set of known MIME types used in Litr. Please note that <see cref="T:Android.Media.MediaFormat" /> constants significantly differ from the MIME types. </para>
	/// </summary>
	/// <remarks>
	///  <para>Set of known MIME types used in Litr. Please note that <see cref="T:Android.Media.MediaFormat" /> constants significantly differ from the MIME types. </para>
	/// </remarks>
	/// <since version="Added in version 0.1.0" />
	[global::Android.Runtime.Register("com/solrolin/android/litr/MimeType", DoNotGenerateAcw = true)]
	public class MimeType : global::Java.Lang.Object
	{
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioAac" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_AAC instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioAac" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_AAC instead) </para>
		/// </remarks>
		[Register("AUDIO_AAC")]
		public const string AudioAac = "audio/mp4a-latm";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioOpus" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_OPUS instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioOpus" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_OPUS instead) </para>
		/// </remarks>
		[Register("AUDIO_OPUS")]
		public const string AudioOpus = "audio/opus";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioRaw" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_RAW instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioRaw" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_RAW instead) </para>
		/// </remarks>
		[Register("AUDIO_RAW")]
		public const string AudioRaw = "audio/raw";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioVorbis" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_VORBIS instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.AudioVorbis" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_AUDIO_VORBIS instead) </para>
		/// </remarks>
		[Register("AUDIO_VORBIS")]
		public const string AudioVorbis = "audio/vorbis";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoAvc" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_AVC instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoAvc" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_AVC instead) </para>
		/// </remarks>
		[Register("VIDEO_AVC")]
		public const string VideoAvc = "video/avc";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoHevc" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_HEVC instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoHevc" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_HEVC instead) </para>
		/// </remarks>
		[Register("VIDEO_HEVC")]
		public const string VideoHevc = "video/hevc";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoRaw" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_RAW instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoRaw" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_RAW instead) </para>
		/// </remarks>
		[Register("VIDEO_RAW")]
		public const string VideoRaw = "video/raw";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoVp8" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_VP8 instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoVp8" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_VP8 instead) </para>
		/// </remarks>
		[Register("VIDEO_VP8")]
		public const string VideoVp8 = "video/x-vnd.on2.vp8";
		/// <summary>
		/// <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoVp9" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_VP9 instead) </para>
		/// </summary>
		/// <remarks>
		///  <para><see cref="T:Java.Lang.String" /> for <see cref="P:Xam.Plugin.SolroLin.LiTr.MimeType.VideoVp9" /> MIME type- (obsolete, use MediaFormat#MIMETYPE_VIDEO_VP9 instead) </para>
		/// </remarks>
		[Register("VIDEO_VP9")]
		public const string VideoVp9 = "video/x-vnd.on2.vp9";

		/// <summary>
		/// The MIME strings above are C# constants, so their values are copied into calling
		/// assemblies at build time and are never read from the Java class. A changed value only
		/// reaches callers that are rebuilt. Each Register name ties a constant to its Java field.
		/// This property returns the JNI handle of the Java class, resolved through the shared
		/// _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// <para>Set of known MIME types used in Litr. Please note that <see cref="T:Android.Media.MediaFormat" /> constants significantly differ from the MIME types. </para>
		/// </summary>
		/// <remarks>
		///  <para>Set of known MIME types used in Litr. Please note that <see cref="T:Android.Media.MediaFormat" /> constants significantly differ from the MIME types. </para>
		/// </remarks>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and managed type this wrapper
		/// stands for. Instance calls use them to pick a virtual call for exact instances and a
		/// non-virtual call for managed subclasses, so an override that calls its base member does
		/// not loop back into itself.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists. The
		/// ownership flag decides whether the wrapper takes over the given reference or leaves it
		/// with the caller.
		/// </summary>
		protected MimeType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// <para>Set of known MIME types used in Litr. Please note that <see cref="T:Android.Media.MediaFormat" /> constants significantly differ from the MIME types. </para>
		/// </summary>
		/// <remarks>
		///  <para>Set of known MIME types used in Litr. Please note that <see cref="T:Android.Media.MediaFormat" /> constants significantly differ from the MIME types. </para>
		/// </remarks>
		/// <since version="Added in version 0.1.0" />
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MimeType () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When a managed subclass is created from the Java side, the handle is already set
			// before this body runs. Creating a second Java object here would leave the first one
			// without a managed peer.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// The runtime type is passed so that a managed subclass gets its matching Java class
			// instead of the plain one.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			// The handle must be set before FinishCreateInstance, which runs the Java constructor
			// on this instance. TransferLocalRef makes the wrapper take over the local reference
			// returned by the start call and release it.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// This looks up the Java class by its JNI name, which must match exactly or the first
		/// member access fails. Every member above reads through this field.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/MimeType", typeof (MimeType));
	}
}
