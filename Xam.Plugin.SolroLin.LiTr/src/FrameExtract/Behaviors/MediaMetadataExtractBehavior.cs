/*
 * Exposes a Java frame-extract behavior class and its two nested Java classes to C#. The
 * constructor creates the Java object through JNI from a Context. After that, Extract and Release
 * forward directly to the Java methods, identified by signature strings through the shared member
 * table. The nested RetrieverToMediaUri wraps a Java object built from a MediaMetadataRetriever
 * and a Uri, and its getters, componentN accessors and Copy all call Java non-virtually.
 * WhenMappings only exposes a Java peer type, with no Java methods bound.
 */
using System;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors {
	[global::Android.Runtime.Register ("com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior", DoNotGenerateAcw=true)]
	public sealed class MediaMetadataExtractBehavior : global::Java.Lang.Object, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehavior {
		/// <summary>
		/// Peer member table keyed on the Java class name. Every JNI call in this class goes
		/// through it, and class_ref reads the class handle from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior", typeof (MediaMetadataExtractBehavior));

		/// <summary>
		/// Returns the class handle held by the member table rather than a reference owned by this
		/// instance, so Dispose has nothing extra to delete.
		/// </summary>
		internal static new IntPtr class_ref {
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
		/// Wraps an existing Java instance instead of creating one; transfer states whether the
		/// wrapper takes ownership of javaReference.
		/// </summary>
		internal MediaMetadataExtractBehavior (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	
		/// <summary>
		/// Creates the Java object through its constructor that takes a Context. A null context is
		/// passed to Java as null.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe MediaMetadataExtractBehavior (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java instance is already attached, so no second Java
			// object is created.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			try {

				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// Creation happens in two steps, start and finish. The local reference from the
				// first step goes to SetHandle in between, so this wrapper owns the new Java
				// object.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Keeps context reachable until the JNI calls that use its raw handle have
				// returned, so it cannot be collected while only the handle refers to it.
				global::System.GC.KeepAlive (context);
			}
		}
	
		/// <summary>
		/// Calls the Java extract method with the parameters and listener as raw handles, with null
		/// passed as a zero handle. The boolean result comes from Java unchanged.
		/// </summary>
		[global::Android.Runtime.Register ("extract", "(Lcom/solrolin/android/litr/frameextract/FrameExtractParameters;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener;)Z", "")]
		public unsafe bool Extract (global::Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractParameters @params, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener listener) {
			const string __id = "extract.(Lcom/solrolin/android/litr/frameextract/FrameExtractParameters;Lcom/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListener;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (@params == null ? IntPtr.Zero : ((global::Java.Lang.Object) @params).Handle);
				__args [1] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// The call is dispatched virtually, using the name and signature in __id, on this
				// Java object.
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				// Both arguments stay reachable until Java has finished with their handles.
				global::System.GC.KeepAlive (@params);
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// Calls Java release with no arguments. There are no managed arguments to keep alive, so
		/// the finally block is empty.
		/// </summary>
		[global::Android.Runtime.Register ("release", "()V", "")]
		public unsafe void Release () {
			const string __id = "release.()V";
			try {
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Wraps a nested Java class built from a MediaMetadataRetriever and a media Uri.
		/// Component1 and Component2 return a MediaMetadataRetriever and a Uri respectively, the
		/// same types that Retriever and MediaUri return.
		/// </summary>
		[global::Android.Runtime.Register ("com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$RetrieverToMediaUri", DoNotGenerateAcw=true)]
		public sealed class RetrieverToMediaUri : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$RetrieverToMediaUri", typeof (RetrieverToMediaUri));

			internal static new IntPtr class_ref {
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

			internal RetrieverToMediaUri (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Creates the Java object from a retriever and a Uri, using the same two-step creation
			/// as the outer constructor. Both arguments are kept alive until the JNI calls finish.
			/// </summary>
			[global::Android.Runtime.Register (".ctor", "(Landroid/media/MediaMetadataRetriever;Landroid/net/Uri;)V", "")]
			public unsafe RetrieverToMediaUri (global::Android.Media.MediaMetadataRetriever retriever, global::Android.Net.Uri mediaUri) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
					return;

				try {

					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue ((retriever == null) ? IntPtr.Zero : ((global::Java.Lang.Object) retriever).Handle);
					__args [1] = new JniArgumentValue ((mediaUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mediaUri).Handle);
					var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/media/MediaMetadataRetriever;Landroid/net/Uri;)V", ((object) this).GetType (), __args);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Landroid/media/MediaMetadataRetriever;Landroid/net/Uri;)V", this, __args);
				} finally {
					global::System.GC.KeepAlive (retriever);
					global::System.GC.KeepAlive (mediaUri);
				}
			}

			/// <summary>
			/// Each read calls the Java getter non-virtually and wraps the result, and no value is
			/// cached on the C# side.
			/// </summary>
			public unsafe global::Android.Net.Uri MediaUri {
				[global::Android.Runtime.Register ("getMediaUri", "()Landroid/net/Uri;", "")]
				get {
					const string __id = "getMediaUri.()Landroid/net/Uri;";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
						// TransferLocalRef hands the returned local reference to the wrapper,
						// which then frees it. A Java null result gives null despite the !
						// operator.
						return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
					} finally {
					}
				}
			}

			/// <summary>
			/// Like MediaUri, each read goes to Java and wraps a fresh local reference for the
			/// retriever.
			/// </summary>
			public unsafe global::Android.Media.MediaMetadataRetriever Retriever {
				[global::Android.Runtime.Register ("getRetriever", "()Landroid/media/MediaMetadataRetriever;", "")]
				get {
					const string __id = "getRetriever.()Landroid/media/MediaMetadataRetriever;";
					try {
						var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
						return global::Java.Lang.Object.GetObject<global::Android.Media.MediaMetadataRetriever> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
					} finally {
					}
				}
			}

			/// <summary>
			/// Calls Java component1 non-virtually and returns its MediaMetadataRetriever result.
			/// The returned reference is owned by the new wrapper.
			/// </summary>
			[global::Android.Runtime.Register ("component1", "()Landroid/media/MediaMetadataRetriever;", "")]
			public unsafe global::Android.Media.MediaMetadataRetriever Component1 () {
				const string __id = "component1.()Landroid/media/MediaMetadataRetriever;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Android.Media.MediaMetadataRetriever> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
				}
			}

			/// <summary>
			/// Calls Java component2 non-virtually and returns its Uri result.
			/// </summary>
			[global::Android.Runtime.Register ("component2", "()Landroid/net/Uri;", "")]
			public unsafe global::Android.Net.Uri Component2 () {
				const string __id = "component2.()Landroid/net/Uri;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
				}
			}

			/// <summary>
			/// Asks Java for a RetrieverToMediaUri built from the given retriever and Uri, and
			/// wraps the returned instance. Null arguments are passed as zero handles.
			/// </summary>
			[global::Android.Runtime.Register ("copy", "(Landroid/media/MediaMetadataRetriever;Landroid/net/Uri;)Lcom/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$RetrieverToMediaUri;", "")]
			public unsafe global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.MediaMetadataExtractBehavior.RetrieverToMediaUri Copy (global::Android.Media.MediaMetadataRetriever retriever, global::Android.Net.Uri mediaUri) {
				const string __id = "copy.(Landroid/media/MediaMetadataRetriever;Landroid/net/Uri;)Lcom/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$RetrieverToMediaUri;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue ((retriever == null) ? IntPtr.Zero : ((global::Java.Lang.Object) retriever).Handle);
					__args [1] = new JniArgumentValue ((mediaUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mediaUri).Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.MediaMetadataExtractBehavior.RetrieverToMediaUri> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
				} finally {
					// Both arguments stay reachable until the Java call has used their handles.
					global::System.GC.KeepAlive (retriever);
					global::System.GC.KeepAlive (mediaUri);
				}
			}

		}
	
		/// <summary>
		/// Binds only the Java class identity. Apart from the overrides needed for peer lookup, it
		/// has no constructor other than the wrapping one and no methods.
		/// </summary>
		[global::Android.Runtime.Register ("com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$WhenMappings", DoNotGenerateAcw=true)]
		public sealed class WhenMappings : global::Java.Lang.Object {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$WhenMappings", typeof (WhenMappings));

			internal static new IntPtr class_ref {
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
			/// The only way to obtain a WhenMappings is to wrap an existing Java reference from
			/// inside this assembly.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}
	
	}
}
