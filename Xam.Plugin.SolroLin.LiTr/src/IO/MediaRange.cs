/*
 * Managed peer of a Java class from the transformation library, holding the usual binding plumbing
 * and nothing more. The start and end times are not bound, so C# code can only pass a MediaRange
 * along once Java has made it. The class is not partial, so these are all its members.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.IO
{
    /// <summary>
    /// A start and end time, in microseconds, selecting part of a media source.
    /// </summary>
    [Register("com/solrolin/android/litr/io/MediaRange", DoNotGenerateAcw = true)]
    public class MediaRange : global::Java.Lang.Object
    {
        /// <summary>
        /// Static and shared by every MediaRange; its JNI name must equal the Register name, or the
        /// peer would point at some other Java class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/solrolin/android/litr/io/MediaRange", typeof(MediaRange));

        internal static new IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The only constructor, and a protected one: it adopts an existing Java reference, with
        /// transfer stating whether the peer now owns that reference.
        /// </summary>
        protected MediaRange(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
