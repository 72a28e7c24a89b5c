/*
 * Wraps a SkiaSharp SKCanvasView as the Android surface of a coach mark. The view is sized and
 * placed from the frame, made transparent, and its paint and touch events are re-raised as
 * PaintSurface and Tapped. Hide fades it out and disables the mark, and Dispose detaches it from
 * its parent and unhooks both handlers.
 */
using System;
using System.Drawing;
using Android.Content;
using SkiaSharp.Views.Android;
using Android.Views;
using JalneTia;

namespace EasyCoachMark
{
	public class AndroidECCanvas : IECCanvas, IDisposable
	{
		private RectangleF _frame;
		public RectangleF Frame
		{
			get { return _frame; }
			set { _frame = value; }
		}
		public SKCanvasView NativeCanvasView { get; }

		public event EventHandler<ECSKCanvasWrapper> PaintSurface;
		public event EventHandler Tapped;
		public AndroidECCanvas(RectangleF frame, Android.App.Activity context)
		{
			_frame = frame;

			// Width and height are truncated to whole pixels, so a frame of 120.7 by 40.2 gives a
			// 120 by 40 view.
			NativeCanvasView = new SKCanvasView(context)
			{
				LayoutParameters = new Android.Views.ViewGroup.LayoutParams((int)_frame.Width, (int)_frame.Height)
			};

			NativeCanvasView.SetX(_frame.X);
			NativeCanvasView.SetY(_frame.Y);
			NativeCanvasView.SetBackgroundColor(Android.Graphics.Color.Transparent);
			NativeCanvasView.Touch += NativeCanvasViewTouch;

			NativeCanvasView.PaintSurface += PaintCanvasSurface;
		}

		private void PaintCanvasSurface(object sender, SkiaSharp.Views.Android.SKPaintSurfaceEventArgs e)
		{
			var eCEventArgs = new ECSKCanvasWrapper(e.Info, e.Surface);
			PaintSurface?.Invoke(sender, eCEventArgs);
		}

		private void NativeCanvasViewTouch(object sender, View.TouchEventArgs e)
		{
			// Raised for every touch event the view receives, down, move and up alike, with the
			// TouchEventArgs passed on as plain EventArgs.
			Tapped?.Invoke(this, e);
		}

		public void Hide(float secondsToHideAfter, ECCoachMark coachMark)
		{
			ServiceManager.Current.ThreadingService.InvokeOnMainThread(() =>
			{
				// The fade waits secondsToHideAfter, so 1.5 becomes a 1500 ms delay, then runs
				// alpha to 0 over 200 ms before the end action runs.
				NativeCanvasView.Animate().SetStartDelay((long)(secondsToHideAfter * 1000)).SetDuration(200L).Alpha(0).WithEndAction(new Java.Lang.Runnable(() =>
				{
					coachMark.Disabled = true;
					NativeCanvasView.Visibility = ViewStates.Invisible; // need to do this because this is the NativeView containing this canvas
				})).Start();
			});
		}

		public void Dispose()
		{
			if (NativeCanvasView != null)
			{
				if (NativeCanvasView.Parent != null)
				{
					(NativeCanvasView.Parent as ViewGroup).RemoveView(NativeCanvasView);
				}
				NativeCanvasView.PaintSurface -= PaintCanvasSurface;
				NativeCanvasView.Touch -= NativeCanvasViewTouch;
			}
		}
	}
}
