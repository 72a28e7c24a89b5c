/*
 * Managed peer of a Java class from the transformation library. It only wires up the JNI plumbing
 * and binds no Java methods or fields, so C# can hold a Frame and pass it on but cannot read its
 * buffer.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Codec
{
    /// <summary>
    /// One buffer of media data passed between a decoder, the renderer and an encoder.
    /// </summary>
    [Register("com/solrolin/android/litr/codec/Frame", DoNotGenerateAcw = true)]
    public class Frame : global::Java.Lang.Object
    {
        /// <summary>
        /// One member table for the whole class, shared by all instances; class_ref, ThresholdClass
        /// and ThresholdType below all read from it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/solrolin/android/litr/codec/Frame", typeof(Frame));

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
        /// Wraps a Java object that already exists; transfer says whether this peer takes over the
        /// JNI reference it is given. There is no public constructor, so C# cannot create a Frame
        /// itself.
        /// </summary>
        protected Frame(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
