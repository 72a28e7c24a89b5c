/*
 * Gives a concrete managed type for a Java TrackTranscoder object that has no managed subclass, so
 * the abstract ProcessNextFrame, Start and Stop can still be called on it. Each override forwards
 * to the Java method through this class's own _members table. The Java object's real class then
 * supplies the implementation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Transcoder
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/transcoder/TrackTranscoder", DoNotGenerateAcw=true)]
	internal class TrackTranscoderInvoker : TrackTranscoder {
		/// <summary>
		/// Wraps an existing Java object handle. transfer decides whether this wrapper takes
		/// ownership of that reference.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		public TrackTranscoderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Registered against TrackTranscoderInvoker, so ManagedPeerType, and with it
		/// ThresholdType, is this class. When the wrapper's own type equals the threshold, calls
		/// through this table go virtually to the Java object's actual class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/transcoder/TrackTranscoder", typeof (TrackTranscoderInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The native constructor is preserved, which will preserve the constructor.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The JNI Environment ensures the native constructor is constructed.")]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// Overrides the base ThresholdType so the runtime treats this class, not
			// TrackTranscoder, as the end of the managed side.
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='processNextFrame', '()I']"
		[Register ("processNextFrame", "()I", "GetProcessNextFrameHandler")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
		public override unsafe int ProcessNextFrame ()
		{
			const string __id = "processNextFrame.()I";
			try {
				// InvokeAbstract always dispatches virtually, reaching whichever Java subclass
				// implements processNextFrame. Its int result is returned unchanged.
				int __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='start', '()V']"
		[Register ("start", "()V", "GetStartHandler")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
		public override unsafe void Start ()
		{
			const string __id = "start.()V";
			try {
				// Calls the Java object's start() virtually. Any Java exception surfaces here.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.transcoder']/class[@name='TrackTranscoder']/method[@name='stop', '()V']"
		[Register ("stop", "()V", "GetStopHandler")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "The callback won't be executed if the native method is trimmed.")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("AOT", "IL3050:RequiresDynamicCode", Justification = "The native methods are registered by name, and do not require marshaling.")]
		public override unsafe void Stop ()
		{
			const string __id = "stop.()V";
			try {
				// Calls the Java object's stop() virtually, the same way Start does.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
			} finally {
			}
		}
	}
}
