/*
 * Bridges Java transformation-listener callbacks to .NET event handlers. Each callback reads its
 * matching handler field and, if one is set, calls it with the stored sender and a new event-args
 * object built from the callback's arguments. The constructor creates the Java peer object before
 * storing the sender. __IsEmpty reports whether any handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using Android.Runtime;
using global::Android.Views;
using Android.OS;
using global::Android.Graphics;
using Xam.Plugin.SolroLin.LiTr.Analytics;
using global::System.IO;

namespace Xam.Plugin.SolroLin.LiTr
{
	[Register("mono/com/solrolin/android/litr/TransformationListenerImplementor")]
	sealed class ITransformationListenerImplementor : Java.Lang.Object, ITransformationListener
	{
		object sender;

		public ITransformationListenerImplementor (object sender) : base
			(
				Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/solrolin/android/litr/TransformationListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef
			)
		{
			// Completes the Java peer begun by StartCreateInstance in the base call, using the
			// same no-argument "()V" constructor signature.
			Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<CancelledEventArgs> OnCancelledHandler;

		public void OnCancelled (string p0, IList<TrackTransformationInfo> p1)
		{
			// Copying the field to a local means a handler cleared between the null check and the
			// call cannot cause a null invocation.
			var __h = OnCancelledHandler;
			if (__h != null)
				__h (sender, new CancelledEventArgs (p0, p1));
		}
		public EventHandler<CompletedEventArgs> OnCompletedHandler;

		public void OnCompleted (string p0, IList<TrackTransformationInfo> p1)
		{
			var __h = OnCompletedHandler;
			if (__h != null)
				__h (sender, new CompletedEventArgs (p0, p1));
		}
		public EventHandler<ErrorEventArgs> OnErrorHandler;

		public void OnError (string p0, Java.Lang.Throwable p1, IList<TrackTransformationInfo> p2)
		{
			var __h = OnErrorHandler;
			if (__h != null)
				__h (sender, new ErrorEventArgs (p0, p1, p2));
		}
		public EventHandler<ProgressEventArgs> OnProgressHandler;

		public void OnProgress (string p0, float p1)
		{
			var __h = OnProgressHandler;
			if (__h != null)
				__h (sender, new ProgressEventArgs (p0, p1));
		}
		public EventHandler<StartedEventArgs> OnStartedHandler;

		public void OnStarted (string p0)
		{
			var __h = OnStartedHandler;
			if (__h != null)
				__h (sender, new StartedEventArgs (p0));
		}
		internal static bool __IsEmpty (ITransformationListenerImplementor value)
		{
			// True only when all five handler fields are null, for example after every subscriber
			// has detached.
			return value.OnCancelledHandler == null && value.OnCompletedHandler == null && value.OnErrorHandler == null && value.OnProgressHandler == null && value.OnStartedHandler == null;
		}
	}
}
