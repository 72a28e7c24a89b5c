/*
 * Managed peer of a Java class in the transformation library, carrying only what the Android
 * runtime needs to tie a Java object to this wrapper. Nothing of the Java class is bound beyond
 * that. Source, timestamp, size and mode can therefore be neither read nor set from C#, and
 * instances only arrive already built on the Java side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract
{
    /// <summary>
    /// What a frame extraction reads: source, timestamp, size and mode.
    /// </summary>
    [Register("com/solrolin/android/litr/frameextract/FrameExtractParameters", DoNotGenerateAcw = true)]
    public class FrameExtractParameters : global::Java.Lang.Object
    {
        /// <summary>
        /// Built once per class and returned by JniPeerMembers; the class handle and threshold
        /// values below are read through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/solrolin/android/litr/frameextract/FrameExtractParameters", typeof(FrameExtractParameters));

        /// <summary>
        /// Declared with new to hide the base class's class_ref, so it gives the handle of this
        /// binding's own Java class.
        /// </summary>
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
        /// Used when the runtime wraps a Java object it already holds; transfer decides who owns
        /// the JNI reference afterwards.
        /// </summary>
        protected FrameExtractParameters(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
