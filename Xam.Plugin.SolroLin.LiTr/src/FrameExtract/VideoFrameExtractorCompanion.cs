/*
 * Gives the video frame extractor a nested managed wrapper for its Java Companion class. The
 * wrapper holds only the peer lookup members and has no callable members of its own. Its only
 * constructor is internal and takes an existing handle, so an instance can come only from a Java
 * reference that already exists.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract
{
	partial class VideoFrameExtractor
	{
		[global::Android.Runtime.Register("com/solrolin/android/litr/frameextract/VideoFrameExtractor$Companion", DoNotGenerateAcw = true)]
		public sealed class Companion : global::Java.Lang.Object
		{
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/solrolin/android/litr/frameextract/VideoFrameExtractor$Companion", typeof(Companion));

			/// <summary>
			/// Resolves the Companion's own Java class, which is separate from the class that the
			/// outer extractor's class_ref resolves.
			/// </summary>
			internal static new IntPtr class_ref {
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
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing handle; transfer sets whether this wrapper takes over the
			/// reference.
			/// </summary>
			internal Companion(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}
		}
	}
}
