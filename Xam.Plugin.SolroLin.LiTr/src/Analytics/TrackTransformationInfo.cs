/*
 * Binds a Java class of the media transformation library to C# as a managed peer. It holds only
 * the plumbing that pairs a Java object with its C# wrapper: a static member table, the class
 * handle, and a constructor that takes an existing JNI reference. The class is not partial and
 * binds no Java methods or fields, so C# code can receive these objects and hand them on but
 * cannot read their contents.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Analytics
{
    /// <summary>
    /// Per-track statistics that a finished, failed or cancelled transformation hands to its listener.
    /// </summary>
    [Register("com/solrolin/android/litr/analytics/TrackTransformationInfo", DoNotGenerateAcw = true)]
    public class TrackTransformationInfo : global::Java.Lang.Object
    {
        /// <summary>
        /// Shared by every instance; its JNI name has to match the Register name, since both name
        /// the same Java class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/solrolin/android/litr/analytics/TrackTransformationInfo", typeof(TrackTransformationInfo));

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

        protected TrackTransformationInfo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
