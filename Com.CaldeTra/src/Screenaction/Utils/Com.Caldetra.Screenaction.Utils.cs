/*
 * Exposes Java utility code to C#: one static occlusion check for gestures, and a Connectivity
 * class whose network queries run entirely on the Java side. Each wrapper follows the same steps.
 * It packs its arguments into a stack-allocated JniArgumentValue array and calls the Java method
 * through the class's shared JniPeerMembers cache, keyed by a "name.signature" string. It then
 * frees any temporary local reference and keeps the managed arguments alive until the call has
 * returned. ComposeUtilsKt has only an internal constructor, so C# uses its static method, while
 * Connectivity can also be created from C#.
 */
#pragma warning disable 1591
#nullable restore

using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenaction.Utils {
	/// <summary>
	/// DoNotGenerateAcw=true binds this type to a Java class that already exists, so no Java
	/// callable wrapper is built for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenaction/utils/ComposeUtilsKt", DoNotGenerateAcw=true)]
	public sealed class ComposeUtilsKt : global::Java.Lang.Object {
		/// <summary>
		/// Caches the Java class and the method IDs looked up by "name.signature". Each member goes
		/// through this cache, so the class path must match the Java class exactly or lookups fail
		/// at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenaction/utils/ComposeUtilsKt", typeof (ComposeUtilsKt));

		/// <summary>
		/// Raw JNI handle of the Java class, resolved through the shared cache.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives instance calls on this wrapper the same static cache, so they resolve against this
		/// Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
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
		/// Used by the runtime to wrap an existing Java instance; transfer says whether this
		/// wrapper takes over the reference.
		/// </summary>
		internal ComposeUtilsKt (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register ("isGestureInOccludedComposable", "(Ljava/util/List;Lcom/caldetra/screenaction/models/GestureData;)Z", "")]
		public static unsafe bool IsGestureInOccludedComposable (global::System.Collections.Generic.IList<global::Com.Caldetra.Screenaction.Models.OccludeComposable?>? occludedComposables, global::Com.Caldetra.Screenaction.Models.GestureData? gestureData)
		{
			// The managed list becomes a Java list held by a local reference, which must be freed
			// after the call.
			IntPtr native_occludedComposables = JavaList<global::Com.Caldetra.Screenaction.Models.OccludeComposable>.ToLocalJniHandle (occludedComposables);
			try {
				// Two slots, in the order of the Java signature: the list first, then the gesture
				// data.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_occludedComposables);
				__args [1] = new global::Java.Interop.JniArgumentValue (gestureData);
				// "Z" in the signature is a Java boolean, so the invoke returns a bool.
				return _members.StaticMethods.InvokeBooleanMethod ("isGestureInOccludedComposable.(Ljava/util/List;Lcom/caldetra/screenaction/models/GestureData;)Z", __args);
			} finally {
				// Freeing the local reference here keeps repeated calls from filling the JNI local
				// reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_occludedComposables);
				// Stops the GC from collecting the managed arguments while Java may still be using
				// their underlying objects.
				global::System.GC.KeepAlive (occludedComposables);
				global::System.GC.KeepAlive (gestureData);
			}
		}

	}

	[global::Android.Runtime.Register ("com/caldetra/screenaction/utils/Connectivity", DoNotGenerateAcw=true)]
	public class Connectivity : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenaction/utils/Connectivity", typeof (Connectivity));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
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
		/// Protected so that subclasses and the runtime can wrap an existing Java reference without
		/// creating a new Java object.
		/// </summary>
		protected Connectivity (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Connectivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When the runtime is building this peer for a Java object that already exists, Handle
			// is already set, and a second Java object must not be made.
			if (Handle != IntPtr.Zero)
				return;

			// GetType() is passed so that a managed subclass is created as its own Java class, not
			// as the base class.
			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle must be set before FinishCreateInstance runs the Java constructor, so
			// that any call back into managed code during construction finds this peer.
			SetHandle (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		[global::Android.Runtime.Register ("getNetworkInfo", "(Landroid/content/Context;)Landroid/net/NetworkInfo;", "")]
		public static unsafe global::Android.Net.NetworkInfo? GetNetworkInfo (global::Android.Content.Context? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// The result is a local reference to a Java NetworkInfo, or a null reference if
				// Java returned null.
				global::Java.Interop.JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("getNetworkInfo.(Landroid/content/Context;)Landroid/net/NetworkInfo;", __args);
				// TransferLocalRef hands the local reference to the wrapper, which releases it; a
				// null reference gives a null result.
				return global::Java.Lang.Object.GetObject<global::Android.Net.NetworkInfo> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("isConnected", "(Landroid/content/Context;Z)Z", "")]
		public static unsafe bool IsConnected (global::Android.Content.Context? p0, bool p1)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// The bool is passed as a JNI boolean, matching "Z" in the signature.
				__args [1] = new global::Java.Interop.JniArgumentValue (p1);
				return _members.StaticMethods.InvokeBooleanMethod ("isConnected.(Landroid/content/Context;Z)Z", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("isConnectedFast", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool IsConnectedFast (global::Android.Content.Context? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// Same pattern as IsConnected, with the Context as the only argument.
				return _members.StaticMethods.InvokeBooleanMethod ("isConnectedFast.(Landroid/content/Context;)Z", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("isConnectedMobile", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool IsConnectedMobile (global::Android.Content.Context? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// Same single-Context call, to the Java method isConnectedMobile.
				return _members.StaticMethods.InvokeBooleanMethod ("isConnectedMobile.(Landroid/content/Context;)Z", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("isConnectedWifi", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool IsConnectedWifi (global::Android.Content.Context? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// Same single-Context call, to the Java method isConnectedWifi.
				return _members.StaticMethods.InvokeBooleanMethod ("isConnectedWifi.(Landroid/content/Context;)Z", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("isConnectionFast", "(II)Z", "")]
		public static unsafe bool IsConnectionFast (int p0, int p1)
		{
			// No try/finally is needed here: both arguments are ints, so there is no reference to
			// free and no object to keep alive.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			return _members.StaticMethods.InvokeBooleanMethod ("isConnectionFast.(II)Z", __args);
		}

	}
}
