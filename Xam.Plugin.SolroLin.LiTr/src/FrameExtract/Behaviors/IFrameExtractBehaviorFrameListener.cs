/*
 * Turns Java frame-listener callbacks into .NET event handlers. The constructor creates the Java
 * peer object through JNI and stores the sender. When Java calls OnFrameExtracted or
 * OnFrameFailed, the matching handler field is invoked with that sender, and an extracted bitmap
 * is wrapped in FrameExtractedEventArgs.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
 
namespace Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors
{
	public class FrameExtractedEventArgs : EventArgs
	{
		private Bitmap bitmap;
		public FrameExtractedEventArgs(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public Bitmap Bitmap => bitmap;
	}

	[global::Android.Runtime.Register ("mono/com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListenerImplementor")]
	sealed class IFrameExtractBehaviorFrameListenerImplementor : global::Java.Lang.Object, global::Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListener {
		private object  sender;
	
		public EventHandler<FrameExtractedEventArgs>? OnFrameExtractedHandler;
		public EventHandler? OnFrameFailedHandler;

		public IFrameExtractBehaviorFrameListenerImplementor(object sender) : 		
			base(
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/solrolin/android/litr/frameextract/behaviors/FrameExtractBehaviorFrameListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef) 
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public void OnFrameExtracted (global::Android.Graphics.Bitmap? bitmap)
		{
			// Reading the handler into a local first means that a handler cleared between the null
			// check and the call cannot cause a null invocation.
			var __h = OnFrameExtractedHandler;
			if (__h != null)
				__h (sender, new FrameExtractedEventArgs (bitmap));
		}

		public void OnFrameFailed ()
		{
			var __h = OnFrameFailedHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		/// <summary>
		/// Returns true only when both handler fields are null.
		/// </summary>
		internal static bool __IsEmpty (Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.IFrameExtractBehaviorFrameListenerImplementor value)
		{
			return value.OnFrameExtractedHandler is null && value.OnFrameFailedHandler is null;
		}
	}
}
