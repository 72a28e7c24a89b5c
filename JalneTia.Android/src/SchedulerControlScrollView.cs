/*
 * Hosts a paged scheduler that scrolls vertically and swipes horizontally. Three
 * SchedulerControlCanvas pages for the previous, current and next days sit side by side in a
 * horizontal LinearLayout inside a SchedulerControlHorizontalScrollView, which receives the swipe
 * callbacks. Only the current canvas gets the appointment callbacks, the true flag and the
 * read-only setting; the other two get nulls and false. Setting ContentSize gives every page one
 * page width, then scrolls the horizontal view to that width so the middle page is in view.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Size = System.Drawing.Size;

namespace JalneTia
{
    public class SchedulerControlScrollView : ScrollView
    {
        // LinearLayout for containing previous, current and next canvas
        private LinearLayout _canvasLayout;

        // Our custom HorizontalScrollView, used for swipe left/right gesture
        private SchedulerControlHorizontalScrollView _horizontalScrollView;

        // Previous, current and next canvas
        private SchedulerControlCanvas _prevCanvas;
        /// <summary>
        /// The only canvas built with the appointment callbacks, so all selection, drag and
        /// read-only behaviour goes through it.
        /// </summary>
        private SchedulerControlCanvas _currentCanvas;
        private SchedulerControlCanvas _nextCanvas;

        // Backing field for ContentSize
        private Size _contentSize = Size.Empty;

        // Gets or sets the content size
        public Size ContentSize
        {
            get
            {
                return _contentSize;
            }
            set
            {
                // Starts at Size.Empty, so the first non-empty size always applies; an equal size
                // skips resizing and scrolling.
                if (_contentSize == value)
                    return;

                _contentSize = value;

                // Width is fixed through the layout parameters, while height is only a minimum, so
                // a canvas may grow taller. Example: width 400 gives a 1200-wide row of pages, and
                // the reset scroll to x = 400 shows the current one.
                _prevCanvas.LayoutParameters.Width = value.Width;
                _prevCanvas.SetMinimumHeight(value.Height);

                _currentCanvas.LayoutParameters.Width = value.Width;
                _currentCanvas.SetMinimumHeight(value.Height);

                _nextCanvas.LayoutParameters.Width = value.Width;
                _nextCanvas.SetMinimumHeight(value.Height);

                ResetHorizontalScrollView();
            }
        }

        // Gets or sets the value determining whether the scheduler is read only
        public bool IsReadOnly
        {
            get
            {
                // Reads and writes only the current canvas; the side canvases keep what they were
                // constructed with.
                return _currentCanvas.IsReadOnly;
            }
            set
            {
                _currentCanvas.IsReadOnly = value;
            }
        }

        /// <summary>
        /// The four standard constructors build no canvases, so ContentSize, IsReadOnly, Update,
        /// ClearSelectedAppointment and touch interception all need the full constructor.
        /// </summary>
        public SchedulerControlScrollView(Context context) : base(context)
        {
            // Do nothing
        }

        public SchedulerControlScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Do nothing
        }

        protected SchedulerControlScrollView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // Do nothing
        }

        public SchedulerControlScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Do nothing
        }

        public SchedulerControlScrollView
        (
            Context context,
            List<SchedulerControlTimeSlot> timeSlots,
            List<SchedulerControlDay> prevDays,
            List<SchedulerControlDay> currentDays,
            List<SchedulerControlDay> nextDays,
            Action<IAppointment> appointmentSelectedCallback,
            Action<IAppointment> appointmentDragDropEndedCallback,
            Action<IAppointment> addNewAppointmentCallback,
            Func<IAppointment, bool> canEditAppointmentCallback,
            Action swipeBackCallback,
            Action swipeForwardCallback
        )
            : base(context)
        {
            SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.background_main)));

            // Side pages get no callbacks and false, so no appointment callback can fire from
            // them.
            _prevCanvas = new SchedulerControlCanvas(Context, this, timeSlots, prevDays, false, null, null, null, null);
            _prevCanvas.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            _currentCanvas = new SchedulerControlCanvas(Context, this, timeSlots, currentDays, true, appointmentSelectedCallback, appointmentDragDropEndedCallback, addNewAppointmentCallback, canEditAppointmentCallback);
            _currentCanvas.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            _nextCanvas = new SchedulerControlCanvas(Context, this, timeSlots, nextDays, false, null, null, null, null);
            _nextCanvas.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            _canvasLayout = new LinearLayout(Context);
            // WrapContent lets the row grow to the sum of the three page widths, which the
            // horizontal scroll view then scrolls across.
            _canvasLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            _canvasLayout.Orientation = Orientation.Horizontal;
            _canvasLayout.AddView(_prevCanvas);
            _canvasLayout.AddView(_currentCanvas);
            _canvasLayout.AddView(_nextCanvas);

            _horizontalScrollView = new SchedulerControlHorizontalScrollView(Context, _currentCanvas, swipeBackCallback, swipeForwardCallback);
            _horizontalScrollView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            _horizontalScrollView.AddView(_canvasLayout);

            // Nesting gives vertical scrolling here and horizontal paging in the child.
            this.AddView(_horizontalScrollView);
        }

        // Triggers redraw of the scheduler control canvas
        public void Update()
        {
            // All three pages redraw, so the neighbours stay in step with the current page.
            _prevCanvas.Update();
            _currentCanvas.Update();
            _nextCanvas.Update();
        }

        // Drops the selection of the current canvas, the only one that can select
        public void ClearSelectedAppointment()
        {
            _currentCanvas.ClearSelectedAppointment();
        }

        // Called when we have the chance to intercept the touch event
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            // If user is touching an appointment, avoid intercepting the touch event as we want the canvas to handle it
            if (_currentCanvas.SelectedAppointment != null)
                return false;

            // With no selected appointment, the normal vertical-scroll interception applies.
            return base.OnInterceptTouchEvent(e);
        }

        // Resets the horizontal scroll view
        private void ResetHorizontalScrollView()
        {
            // Skips the post when the view is already at one page width. The scroll is queued on
            // the main thread rather than run now, so it happens after the current work finishes,
            // by which time the resized pages can have been laid out. The lambda reads ContentSize
            // when it runs, so the latest size is used.
            if (_horizontalScrollView.ScrollX != ContentSize.Width)
            {
                ServiceManager.ThreadingService.BeginInvokeOnMainThread(() =>
                {
                    _horizontalScrollView.ScrollTo(ContentSize.Width, 0);
                });
            }
        }
    }
}
