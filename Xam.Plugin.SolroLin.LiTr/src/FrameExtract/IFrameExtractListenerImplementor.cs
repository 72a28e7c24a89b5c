/*
 * Turns calls on a Java-side frame-extraction listener into .NET events. The Java object
 * implementing IFrameExtractListener receives each of the four callbacks and raises the matching
 * EventHandler field. Each event gets the stored sender and a new event-args object holding the
 * request id, the timestamp and any cause or bitmap. The four EventArgs classes are read-only
 * holders whose values are set once in their constructors. __IsEmpty reports when no handler is
 * attached, so a caller can tell whether the listener still has any subscriber.
 */
using System;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract
{
	/// <summary>
	/// This will never be called by end-developers.
	/// It is used to wrap 4 separate <see cref="System.EventHandler<T>"/> properties into a single
	/// interface/context for <see cref="IFrameExtractListener"/>.
	/// </summary>
	[global::Android.Runtime.Register("mono/com/solrolin/android/litr/frameextract/FrameExtractListenerImplementor")]
	internal sealed class IFrameExtractListenerImplementor : global::Java.Lang.Object, IFrameExtractListener
	{
		private object sender;

		/// <summary>
		/// Creates the Java object in two steps. StartCreateInstance makes it with the no-argument
		/// constructor and hands its local reference to this wrapper. FinishCreateInstance then
		/// completes it against this instance's handle. The sender is stored after both steps, and
		/// every handler later receives it as its first argument.
		/// </summary>
		public IFrameExtractListenerImplementor(object sender)
			: base(global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/solrolin/android/litr/frameextract/FrameExtractListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance(((global::Java.Lang.Object)this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Each handler field is public and may be null. The On* methods use null-conditional
		/// invocation, so a callback that arrives with no handler attached is dropped without
		/// error.
		/// </summary>
		public EventHandler<CancelledEventArgs> OnCancelledHandler;

		public EventHandler<ErrorEventArgs> OnErrorHandler;

		public EventHandler<ExtractedEventArgs> OnExtractedHandler;

		public EventHandler<StartedEventArgs> OnStartedHandler;

		public void OnCancelled(string id, long timestampUs)
		{
			OnCancelledHandler?.Invoke(sender, new CancelledEventArgs(id, timestampUs));
		}

		public void OnError(string id, long timestampUs, Java.Lang.Throwable cause)
		{
			OnErrorHandler?.Invoke(sender, new ErrorEventArgs(id, timestampUs, cause));
		}

		public void OnExtracted(string id, long timestampUs, Android.Graphics.Bitmap bitmap)
		{
			OnExtractedHandler?.Invoke(sender, new ExtractedEventArgs(id, timestampUs, bitmap));
		}

		public void OnStarted(string id, long timestampUs)
		{
			OnStartedHandler?.Invoke(sender, new StartedEventArgs(id, timestampUs));
		}

		/// <summary>
		/// Returns true only when all four handler fields are null; if even one is set, the
		/// listener still has a subscriber. It dereferences value, so a null argument throws.
		/// </summary>
		internal static bool __IsEmpty(IFrameExtractListenerImplementor value)
		{
			return value.OnCancelledHandler == null && value.OnErrorHandler == null && value.OnExtractedHandler == null && value.OnStartedHandler == null;
		}
	}

    public class CancelledEventArgs : EventArgs
    {
        private string id;
        private long timestampUs;

        public CancelledEventArgs(string id, long timestampUs)
        {
            this.id = id;
            this.timestampUs = timestampUs;
        }

        public string Id => id;

        public long TimestampUs => timestampUs;
    }

    /// <summary>
    /// Cause holds the Throwable given to OnError as is, and it may be null.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private string id;
        private long timestampUs;
        private Java.Lang.Throwable cause;

        public ErrorEventArgs(string id, long timestampUs, Java.Lang.Throwable cause)
        {
            this.id = id;
            this.timestampUs = timestampUs;
            this.cause = cause;
        }

        public string Id => id;

        public long TimestampUs => timestampUs;

        public Java.Lang.Throwable Cause => cause;
    }

    /// <summary>
    /// Bitmap keeps the same reference that was passed to OnExtracted; the constructor only stores
    /// it.
    /// </summary>
    public class ExtractedEventArgs : EventArgs
    {
        private string id;
        private long timestampUs;
        private Android.Graphics.Bitmap bitmap;

        public ExtractedEventArgs(string id, long timestampUs, Android.Graphics.Bitmap bitmap)
        {
            this.id = id;
            this.timestampUs = timestampUs;
            this.bitmap = bitmap;
        }

        public string Id => id;

        public long TimestampUs => timestampUs;

        public Android.Graphics.Bitmap Bitmap => bitmap;
    }

    public class StartedEventArgs : EventArgs
    {
        private string id;
        private long timestampUs;

        public StartedEventArgs(string id, long timestampUs)
        {
            this.id = id;
            this.timestampUs = timestampUs;
        }

        public string Id => id;

        public long TimestampUs => timestampUs;
    }
}
