/*
 * Exposes a Java exception type, built from an estimated target file size and the available disk
 * space (both in bytes), as a managed class deriving from MediaTransformationException. Every
 * member reaches the Java side through the one static _members table, which ties the Java class
 * name to this managed type and resolves constructors by their JNI signature. Each public
 * constructor first runs the base with a zero handle, then creates the Java object and attaches
 * its reference to this wrapper. The protected constructor is the path taken when a Java instance
 * already exists and only needs a managed wrapper.
 */
using Android.Runtime;
using System;
using System.Diagnostics.CodeAnalysis;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Exception
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='InsufficientDiskSpaceException']"
	[global::Android.Runtime.Register ("com/solrolin/android/litr/exception/InsufficientDiskSpaceException", DoNotGenerateAcw=true)]
	public partial class InsufficientDiskSpaceException : global::Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException {

		/// <summary>
		/// Raw JNI class reference taken from _members, for code that needs the Java class handle
		/// itself rather than an instance.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this type's own table makes inherited members resolve fields and methods
		/// against this Java class rather than the base class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, lets the runtime tell a plain wrapper of this Java class
		/// apart from a managed subclass of it when it dispatches calls.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
		protected override IntPtr ThresholdClass {
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
		protected override global::System.Type ThresholdType {
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CQ1000:Workaround for C# compiler bug", Scope="member", Target="System.Object.MemberwiseClose()")]
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java reference that already exists; transfer says whether this wrapper takes
		/// over that reference or leaves it with the caller.
		/// </summary>
		protected InsufficientDiskSpaceException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Built once for the type; the JNI name must match the Java class exactly, or every lookup
		/// made through this table fails.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/exception/InsufficientDiskSpaceException", typeof (InsufficientDiskSpaceException));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='InsufficientDiskSpaceException']/constructor[@name='InsufficientDiskSpaceException' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register (".ctor", "(JJ)V", "")]
		public unsafe InsufficientDiskSpaceException (long estimatedTargetFileSizeInBytes, long availableDiskSpaceInBytes) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The handle is already set when the Java side built this object first, so returning
			// here stops a second Java instance from being created.
			if (Handle != IntPtr.Zero)
				return;

			// The signature means two Java longs and a void return, matching the two long
			// parameters in the order they are packed below.
			const string __id = "(JJ)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (estimatedTargetFileSizeInBytes);
			__args [1] = new JniArgumentValue (availableDiskSpaceInBytes);
			// For this exact type StartCreateInstance builds the Java object in one step; for a
			// managed subclass it only allocates one, and FinishCreateInstance runs the Java
			// constructor after SetHandle has made this wrapper own the reference, so callbacks
			// during that constructor already find this object.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.exception']/class[@name='InsufficientDiskSpaceException']/constructor[@name='InsufficientDiskSpaceException' and count(parameter)=3 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='java.lang.Throwable']]"
		[global::Android.Runtime.Register (".ctor", "(JJLjava/lang/Throwable;)V", "")]
		public unsafe InsufficientDiskSpaceException (long estimatedTargetFileSizeInBytes, long availableDiskSpaceInBytes, global::Java.Lang.Throwable? cause) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(JJLjava/lang/Throwable;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (estimatedTargetFileSizeInBytes);
				__args [1] = new JniArgumentValue (availableDiskSpaceInBytes);
				// A null cause is sent as a Java null, so the Java exception gets no cause.
				__args [2] = new JniArgumentValue ((cause == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cause).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the cause wrapper reachable until the JNI calls return, so the handle
				// copied into __args stays valid throughout.
				GC.KeepAlive (cause);
			}
		}

	}
}
