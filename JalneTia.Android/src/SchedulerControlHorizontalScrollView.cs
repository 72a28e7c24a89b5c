using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Three pages wide scroll view; the middle page is the resting position and the outer pages
    /// trigger back or forward.
    /// </summary>
    public class SchedulerControlHorizontalScrollView : HorizontalScrollView
    {
		Action _swipeBackCallback;
		Action _swipeForwardCallback;
		SchedulerControlCanvas _currentCanvas;
		private float _swipeThresholdFactor = 0.7f;

		public SchedulerControlHorizontalScrollView(Context context, SchedulerControlCanvas currentCanvas, Action swipeBackCallback, Action swipeForwardCallback ) : base(context)
		{
			_currentCanvas = currentCanvas;
            _swipeBackCallback = swipeBackCallback;
            _swipeForwardCallback = swipeForwardCallback;
        }

		/// <summary>
		/// Returning false lets child views keep the touch, so dragging an appointment does not
		/// also scroll.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent e)
		{
			// Currently using the app's gesture recognizer system instead of the Android
			// one so disable this horizontal scroll while dragging appointments.
			if (_currentCanvas.SelectedAppointment != null)
			{
				return false;
			}

			return base.OnInterceptTouchEvent(e);
		}

		public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up)
            {
                HandleTouchUp();
            }

            return base.OnTouchEvent(e);
        }

		protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
		{
			base.OnScrollChanged(l, t, oldl, oldt);
            var leftPageX = 0;
			var middlePageX = Width;
            var rightPageX = Width * 2;
            // On reaching either outer page it jumps back to the middle, posted so it runs after
            // the current scroll finishes.
            if (l == leftPageX || l == rightPageX)
			{
				// We want this to look like an infinite loop
				ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => ScrollTo(middlePageX ,0));
			}
		}

        private void HandleTouchUp()
        {
            //This method will be called when the user removes there finger from
            //the screen. And we will decide weather or not to accept the scroll as
            //one of the 2 options or not.
            var leftPageX = 0;
            var middlePageX = Width;
            var rightPageX = Width * 2;

            // Back is checked first; with a 0.7 factor the two thresholds cannot both be met.
            if (DidSwipeBack())
            {
                //Call the next invoke to make sure its on the main thread.
                InvokeSmoothScrollTo(rightPageX);
                HandleSwipeBack();
            }
            else if (DidSwipeForward())
            {
                //Call the next invoke to make sure its on the main thread.
                InvokeSmoothScrollTo(leftPageX);
                HandleSwipeForward();
            }
            else 
			{
                //Nothing happend. Just scroll to the middle view.
                InvokeSmoothScrollTo(middlePageX);
            }
        }

		private bool DidSwipeForward()
        {
            //Going forward to the first view.
            var forwardThreshold = Width * _swipeThresholdFactor;

            // Example: with width 1000, scrolling to 700 or less from the middle counts as a
            // forward swipe.
            if (ScrollX <= forwardThreshold)
            {
                //We scrolled far enough to swipe forward
                return true;
            }

            return false;
        }

        private bool DidSwipeBack()
        {
            //Goinb back to the third view.
			var backThreshold = Width * _swipeThresholdFactor;
			// Example: with width 1000 the back threshold is 2000 - 700 = 1300.
			var backPosition = Width + Width - backThreshold;

            if (ScrollX >= backPosition)
            {
                //We scrolled far enough to swipe back
                return true;
            }

            return false;
        }

        /// <summary>
        /// Posted to the main thread so the scroll starts after the current touch handling returns.
        /// </summary>
        private void InvokeSmoothScrollTo(int x) 
		{
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => SmoothScrollTo(x, 0));
        }

		void HandleSwipeBack() 
		{
			if(_swipeBackCallback != null)
			{
				_swipeBackCallback();
            }
		}

        void HandleSwipeForward()
        {
            if (_swipeForwardCallback != null)
            {
                _swipeForwardCallback();
            }
        }
	}
}
