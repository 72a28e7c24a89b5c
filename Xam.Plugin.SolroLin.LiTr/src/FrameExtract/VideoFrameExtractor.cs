/*
 * Controls a Java video frame extractor from .NET. The constructors create the Java object,
 * Extract sends a request id with its parameters and listener, Stop sends one request id, and
 * StopAll and Release take no arguments. Every call goes through the static _members table, which
 * finds Java constructors and methods by their JNI signature strings and invokes them
 * non-virtually on this instance's handle. None of the methods returns a value; results reach .NET
 * only through the listener passed to Extract. The optional Looper and behavior arguments choose
 * which Java constructor overload is used.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract
{
	[global::Android.Runtime.Register("com/solrolin/android/litr/frameextract/VideoFrameExtractor", DoNotGenerateAcw = true)]
	public sealed partial class VideoFrameExtractor : global::Java.Lang.Object
	{
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/solrolin/android/litr/frameextract/VideoFrameExtractor", typeof(VideoFrameExtractor));

		internal static IntPtr class_ref {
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
		/// Wraps an existing Java object instead of creating one; transfer decides whether this
		/// wrapper takes over the reference.
		/// </summary>
		internal VideoFrameExtractor(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// If a handle is already set, the constructor returns early and creates no second Java
		/// object. Otherwise it starts the Java constructor that takes a Context and hands the new
		/// local reference to this wrapper with SetHandle. FinishCreateInstance then runs on the
		/// object this wrapper now holds.
		/// </summary>
		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe VideoFrameExtractor(global::Android.Content.Context context) : base(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if ((((global::Java.Lang.Object)this).Handle != global::System.IntPtr.Zero))
				return;

			try
			{
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
				__args[0] = new Java.Interop.JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;)V", ((object)this).GetType(), __args);
				SetHandle(__r.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;)V", this, __args);
			}
			finally
			{
				// KeepAlive keeps the managed context from being collected while its raw handle is
				// still in use in __args.
				global::System.GC.KeepAlive(context);
			}
		}

		/// <summary>
		/// Same sequence with an added Looper; a null looper is passed to Java as a null reference.
		/// </summary>
		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Landroid/os/Looper;)V", "")]
		public unsafe VideoFrameExtractor(global::Android.Content.Context context, global::Android.OS.Looper listenerLooper) : base(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if ((((global::Java.Lang.Object)this).Handle != global::System.IntPtr.Zero))
				return;

			try
			{
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[2];
				__args[0] = new Java.Interop.JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
				__args[1] = new Java.Interop.JniArgumentValue((listenerLooper == null) ? IntPtr.Zero : ((global::Java.Lang.Object)listenerLooper).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;Landroid/os/Looper;)V", ((object)this).GetType(), __args);
				SetHandle(__r.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;Landroid/os/Looper;)V", this, __args);
			}
			finally
			{
				global::System.GC.KeepAlive(context);
				global::System.GC.KeepAlive(listenerLooper);
			}
		}

		/// <summary>
		/// Three-argument form. extractBehavior is cast to Java.Lang.Object to reach its handle, so
		/// it must be a Java-backed object or the cast throws.
		/// </summary>
		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Landroid/os/Looper;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehavior;)V", "")]
		public unsafe VideoFrameExtractor(global::Android.Content.Context context, global::Android.OS.Looper listenerLooper, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior extractBehavior) : base(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if ((((global::Java.Lang.Object)this).Handle != global::System.IntPtr.Zero))
				return;

			try
			{
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[3];
				__args[0] = new Java.Interop.JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
				__args[1] = new Java.Interop.JniArgumentValue((listenerLooper == null) ? IntPtr.Zero : ((global::Java.Lang.Object)listenerLooper).Handle);
				__args[2] = new Java.Interop.JniArgumentValue((extractBehavior == null) ? IntPtr.Zero : ((global::Java.Lang.Object)extractBehavior).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;Landroid/os/Looper;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehavior;)V", ((object)this).GetType(), __args);
				SetHandle(__r.Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;Landroid/os/Looper;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehavior;)V", this, __args);
			}
			finally
			{
				global::System.GC.KeepAlive(context);
				global::System.GC.KeepAlive(listenerLooper);
				global::System.GC.KeepAlive(extractBehavior);
			}
		}

		/// <summary>
		/// requestId becomes a Java local string, which is deleted in finally so it is freed even
		/// if the Java call throws. params and listener are only borrowed and are kept alive until
		/// the call returns. listener is cast to Java.Lang.Object, so it must be Java-backed, such
		/// as IFrameExtractListenerImplementor.
		/// </summary>
		[global::Android.Runtime.Register("extract", "(Ljava/lang/String;Lcom/solrolin/android/litr/frameextract/FrameExtractParameters;Lcom/solrolin/android/litr/frameextract/FrameExtractListener;)V", "")]
		public unsafe void Extract(string requestId, FrameExtractParameters @params, IFrameExtractListener listener)
		{
			IntPtr native_requestId = global::Android.Runtime.JNIEnv.NewString(requestId);
			try
			{
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[3];
				__args[0] = new Java.Interop.JniArgumentValue(native_requestId);
				__args[1] = new Java.Interop.JniArgumentValue((@params == null) ? IntPtr.Zero : ((global::Java.Lang.Object)@params).Handle);
				__args[2] = new Java.Interop.JniArgumentValue((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object)listener).Handle);
				// InvokeNonvirtualVoidMethod calls this class's own Java method and skips any
				// overrides. Its key is the method name and the JNI signature joined by a dot.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod("extract.(Ljava/lang/String;Lcom/solrolin/android/litr/frameextract/FrameExtractParameters;Lcom/solrolin/android/litr/frameextract/FrameExtractListener;)V", this, __args);
			}
			finally
			{
				global::Android.Runtime.JNIEnv.DeleteLocalRef(native_requestId);
				global::System.GC.KeepAlive(@params);
				global::System.GC.KeepAlive(listener);
			}
		}

		[global::Android.Runtime.Register("release", "()V", "")]
		public unsafe void Release()
		{
			// Release takes no arguments, so null is passed as the argument pointer, and the
			// finally block has nothing to clean up.
			const string __id = "release.()V";

		try
		{
			_members.InstanceMethods.InvokeNonvirtualVoidMethod(__id, this, null);
		}
		finally
		{
		}
		}

		[global::Android.Runtime.Register("stop", "(Ljava/lang/String;)V", "")]
		public unsafe void Stop(string requestId)
		{
			// Same string ownership rule as Extract: the local Java string is deleted after the
			// call whether or not it throws.
			IntPtr native_requestId = global::Android.Runtime.JNIEnv.NewString(requestId);
			try
			{
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
				__args[0] = new Java.Interop.JniArgumentValue(native_requestId);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod("stop.(Ljava/lang/String;)V", this, __args);
			}
			finally
			{
				global::Android.Runtime.JNIEnv.DeleteLocalRef(native_requestId);
			}
		}

		[global::Android.Runtime.Register("stopAll", "()V", "")]
		public unsafe void StopAll()
		{
			// Like Release, it takes no arguments and passes null for them.
			const string __id = "stopAll.()V";

		try
		{
			_members.InstanceMethods.InvokeNonvirtualVoidMethod(__id, this, null);
		}
		finally
		{
		}
		}
	}
}
