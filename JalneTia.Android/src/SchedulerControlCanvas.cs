/*
 * Paints a one-day or multi-day scheduler grid on an Android view and turns touches on it into
 * selecting, dragging, resizing and creating appointments. Layout is computed before this class
 * sees it: every time slot, day and appointment already carries its own Bounds, and this class
 * only paints them and changes appointment Bounds during gestures. Touches are handled by a small
 * state machine built on DelayedTask timers. A touch on an appointment selects it after a short
 * delay and then arms a hold timer that makes it draggable, and a hold on empty space requests a
 * new appointment. Move events cancel the pending timers or drag and resize the selected
 * appointment, and a touch-up snaps it to the slot grid and reports it through callbacks. The
 * hosting ScrollView is scrolled to the current time when the size changes, and it follows the
 * appointment when a drag passes its visible edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using JalneTia;

namespace JalneTia
{
	public class SchedulerControlCanvas : View, ISupportsTouchableRegions
	{
		/// <summary>
		/// Wait between touch-down on an appointment and selecting it, so a move beyond the
		/// tolerance can cancel the selection before anything is highlighted.
		/// </summary>
		private readonly TimeSpan _selectionDelay = TimeSpan.FromMilliseconds(50);
		/// <summary>
		/// Wait between a tap-selection and the selection callback, used by
		/// HandleSelectedAppointmentTouchUp.
		/// </summary>
		private readonly TimeSpan _selectedAppointmentDrawDelay = TimeSpan.FromMilliseconds(100);
		/// <summary>
		/// Hold time shared by two timers: one makes a selected appointment draggable, the other
		/// creates a new appointment after a hold on empty space.
		/// </summary>
		private readonly TimeSpan _holdDelay = TimeSpan.FromMilliseconds(500);
		/// <summary>
		/// How long BeginOpenDialog keeps _disableSelection set after a dialog is opened, blocking
		/// further selections and add-new requests.
		/// </summary>
		private readonly TimeSpan _openDialogWait = TimeSpan.FromMilliseconds(1000);

		private bool _onSchedulerScrolled;
		/// <summary>
		/// The ScrollView that hosts this canvas. It is scrolled to the current time and while
		/// dragging, and only the full constructor assigns it.
		/// </summary>
		private ScrollView _parent;
		/// <summary>
		/// Slot order matters: the time lookups take the first slot that ends after now, and drop
		/// snapping takes its slot length and height from the first slot.
		/// </summary>
		private List<SchedulerControlTimeSlot> _timeSlots;
		private List<SchedulerControlDay> _days;
		/// <summary>
		/// When false, only the grid is painted, with no appointments and no current-time
		/// indicator.
		/// </summary>
		private bool _drawAppointments;
		private bool _needsUpdate = true;
		private Color _backgroundColor;
		private Color _dayBackgroundColor;
		private Color _textColor;
		private Color _lineColor;
		private Color _appointmentBackground;
		private Color _appointmentBackgroundShadow;
		private Color _timelineLineColor;
		private int _appointmentDescriptionTextSize;
		private int _appointmentMargin;
		private int _appointmentDayCornerRadius;
		private int _appointmentWeekCornerRadius;
		private int _appointmentTextPadding;
		private int _appointmentDragShadowRadius;
		private int _appointmentDragShadowOffset;
		private int _appointmentDragHandlePaintSize;
		private int _appointmentCategoryTextSize;
		private int _appointmentCategoryTextPadding;
		private int _appointmentCategoryHeight;
		private int _appointmentCategoryMinHeight;
		private int _appointmentCategoryPadding;
		private int _timeslotLineWidth;
		private int _timeslotCaptionTextSize;
		private int _timeslotCaptionMargin;
		private int _timelineLineWidth;
		private int _timelineEllipseSize;
		private int _moveTolerance;
		private Action<IAppointment> _appointmentSelectedCallback;
		private Action<IAppointment> _appointmentDragDropEndedCallback;
		private Action<IAppointment> _addNewAppointmentCallback;
		private Func<IAppointment, bool> _canEditAppointmentCallback;
		/// <summary>
		/// True from touch-down until touch-up or cancel. The selection timer reads it to run the
		/// tap path itself when the finger lifted before the timer fired.
		/// </summary>
		private bool _isTouchDown;
		/// <summary>
		/// While set, touch-down does nothing beyond registering the touch, and pending selection
		/// timers do nothing.
		/// </summary>
		private bool _disableSelection;
		/// <summary>
		/// Each pending timer is null when nothing is scheduled; the Clear methods cancel the timer
		/// and set it back to null.
		/// </summary>
		private DelayedTask _selectionDelayTimer;
		private DelayedTask _dragDelayTimer;
		private DelayedTask _addNewDelayTimer;
		/// <summary>
		/// Where the pending selection started; a move farther than _moveTolerance from here
		/// cancels it.
		/// </summary>
		private System.Drawing.PointF _selectionLocation;
		private System.Drawing.PointF _addNewLocation;
		/// <summary>
		/// Set by BeginDrag. Drag and resize deltas are measured from this point and applied to
		/// OriginalBounds.
		/// </summary>
		private System.Drawing.PointF _dragStartLocation;

		public bool IsReadOnly { get; set; }
		public SchedulerControlAppointment SelectedAppointment { get; private set; }

		public SchedulerControlCanvas(Context context) : base(context)
		{
			Initialize();
		}

		public SchedulerControlCanvas(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected SchedulerControlCanvas(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public SchedulerControlCanvas(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Chains to this(context), so Initialize has resolved resources before the fields are set.
		/// A null drag callback turns dragging off, a null add-new callback turns creation off, and
		/// a null edit callback lets every appointment be edited.
		/// </summary>
		public SchedulerControlCanvas(
			Context context,
			ScrollView parent,
			List<SchedulerControlTimeSlot> timeSlots,
			List<SchedulerControlDay> days,
			bool drawAppointments,
			Action<IAppointment> appointmentSelectedCallback,
			Action<IAppointment> appointmentDragDropEndedCallback,
			Action<IAppointment> addNewAppointmentCallback,
			Func<IAppointment, bool> canEditAppointmentCallback) : this(context)
		{
			_parent = parent;
			_timeSlots = timeSlots;
			_days = days;
			_drawAppointments = drawAppointments;
			_appointmentSelectedCallback = appointmentSelectedCallback;
			_appointmentDragDropEndedCallback = appointmentDragDropEndedCallback;
			_addNewAppointmentCallback = addNewAppointmentCallback;
			_canEditAppointmentCallback = canEditAppointmentCallback;
		}

		/// <summary>
		/// Resolves colours and pixel sizes from resources once. Every constructor calls it, so
		/// drawing never reads resources.
		/// </summary>
		private void Initialize()
		{
			IsReadOnly = false;

			_backgroundColor = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_background));
			_dayBackgroundColor = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_day_background));
			_textColor = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_text));
			_lineColor = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_line));
			_appointmentBackground = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_appointment_background));
			_timelineLineColor = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_timeline_line));
			_appointmentBackgroundShadow = new Color(ContextCompat.GetColor(Context, Resource.Color.scheduler_control_appointment_background_shadow));

			_appointmentDescriptionTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_description_text_size);
			_appointmentMargin = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_margin);
			_appointmentDayCornerRadius = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_day_corner_radius);
			_appointmentWeekCornerRadius = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_week_corner_radius);
			_appointmentTextPadding = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_text_padding);
			_appointmentDragShadowRadius = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_drag_shadow_radius);
			_appointmentDragShadowOffset = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_drag_shadow_offset);
			_appointmentDragHandlePaintSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_drag_handle_paint_size);
			_appointmentCategoryTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_category_text_size);
			_appointmentCategoryTextPadding = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_category_text_padding);
			_appointmentCategoryHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_category_height);
			_appointmentCategoryMinHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_category_min_height);
			_appointmentCategoryPadding = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_appointment_category_padding);

			_timeslotLineWidth = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_timeslot_line_width);
			_timeslotCaptionTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_timeslot_caption_text_size);
			_timeslotCaptionMargin = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_timeslot_caption_margin);
			
			_timelineLineWidth = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_timeline_line_width);
            _timelineEllipseSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_control_timeline_ellipse_size);

			_moveTolerance = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_conrol_move_tolerance);
		}

		/// <summary>
		/// Only requests a redraw; painting happens later, when the view system calls OnDraw.
		/// </summary>
		public void Update()
		{
			_needsUpdate = true;
			Invalidate();
		}

		protected override void OnDraw(Canvas canvas)
		{
			DrawToCanvas(canvas);
		}

		/// <summary>
		/// Paint order sets the layering: the background, then day columns, then slot lines and
		/// captions, and appointments with the time indicator on top.
		/// </summary>
		private void DrawToCanvas(Canvas canvas)
		{
			DrawBackground(canvas);
			DrawDays(canvas);
			DrawTimeSlots(canvas);
			if (_drawAppointments)
			{
				DrawAppointments(canvas);
				DrawCurrentTimeIndicator(canvas);
			}
		}

		/// <summary>
		/// Any hit target, including a resize handle, maps to the appointment's Source; empty space
		/// returns null.
		/// </summary>
		public object GetRegionAtLocation(System.Drawing.PointF location)
		{
			var hitTestInfo = GetHitTestInfo(location);
			if (hitTestInfo.Target == HitTestTarget.None)
			{
				return null;
			}
			return hitTestInfo.Appointment.Source;
		}

		/// <summary>
		/// Matches by reference on Source across all days, and the first match wins when one item
		/// appears in several days. An unknown object falls back to the full canvas bounds.
		/// </summary>
		public System.Drawing.RectangleF GetRegionBounds(object obj)
		{
			var appointmentSource = (IAppointment)obj;

			var appointment = _days.SelectMany(d => d.Appointments).FirstOrDefault(a => a.Source == appointmentSource);
			if (appointment != null)
			{
				return appointment.Bounds;
			}
			return new System.Drawing.RectangleF(0, 0, Width, Height);
		}

		/// <summary>
		/// Slots that are neither minor nor major get no line. A major slot's caption is
		/// right-aligned against the slot's left edge and vertically centred on its line. Example:
		/// Left 100, caption width 40, margin 8 gives x = 52.
		/// </summary>
		private void DrawTimeSlots(Canvas canvas)
		{
			var linePaint = GraphicsHelper.CreateStrokePaint(_lineColor, _timeslotLineWidth);
			var paint = GraphicsHelper.CreateTextPaint(_textColor, _timeslotCaptionTextSize, false);

			foreach (var timeSlot in _timeSlots)
			{
				if (timeSlot.IsMinorSlot || timeSlot.IsMajorSlot)
				{
					canvas.DrawLine(timeSlot.Bounds.Left, timeSlot.Bounds.Top, timeSlot.Bounds.Right, timeSlot.Bounds.Top, linePaint);

					if (timeSlot.IsMajorSlot)
					{
						var captionSize = DrawingHelper.StringSize(timeSlot.Caption, _timeslotCaptionTextSize);
						var x = timeSlot.Bounds.Left - captionSize.Width - _timeslotCaptionMargin;
						var y = timeSlot.Bounds.Top + captionSize.Height / 2;
						canvas.DrawText(timeSlot.Caption, x, y, paint);
					}
				}
			}
		}

		private void DrawBackground(Canvas canvas)
		{
			var paint = GraphicsHelper.CreateFillPaint(_backgroundColor);
			canvas.DrawRect(0, 0, Width, Height, paint);
		}

		/// <summary>
		/// Each day is filled and then its four edges are stroked separately, so neighbouring days
		/// share the line drawn on their common edge.
		/// </summary>
		private void DrawDays(Canvas canvas)
		{
			var fillPaint = GraphicsHelper.CreateFillPaint(_dayBackgroundColor);
			var linePaint = GraphicsHelper.CreateStrokePaint(_lineColor, _timeslotLineWidth);

			foreach (var day in _days)
			{
				canvas.DrawRect(day.Bounds.ToRectF(), fillPaint);

				canvas.DrawLine(day.Bounds.Left, day.Bounds.Top, day.Bounds.Left, day.Bounds.Bottom, linePaint);
				canvas.DrawLine(day.Bounds.Right, day.Bounds.Top, day.Bounds.Right, day.Bounds.Bottom, linePaint);
				canvas.DrawLine(day.Bounds.Left, day.Bounds.Top, day.Bounds.Right, day.Bounds.Top, linePaint);
				canvas.DrawLine(day.Bounds.Left, day.Bounds.Bottom, day.Bounds.Right, day.Bounds.Bottom, linePaint);
			}
		}

		/// <summary>
		/// The selected appointment is drawn a second time after all the others, so while it is
		/// dragged it stays above any appointment it overlaps.
		/// </summary>
		private void DrawAppointments(Canvas canvas)
		{
			foreach (var day in _days)
			{
				foreach (var appointment in day.Appointments)
				{
					DrawAppointment(canvas, appointment);
				}
			}

			if (SelectedAppointment != null)
			{
				DrawAppointment(canvas, SelectedAppointment);
			}
		}

		/// <summary>
		/// Paints one appointment: its body styled by status, then the caption, an optional
		/// category strip and, when draggable, the resize handles. Hidden appointments are skipped.
		/// </summary>
		private void DrawAppointment(Canvas canvas, SchedulerControlAppointment appointment)
		{
			if (!appointment.Visible)
			{
				return;
			}

			var originalBounds = appointment.Bounds;
			var bounds = originalBounds;
			// Shrinks the box by the margin at both top and bottom, so vertically adjacent
			// appointments show a gap. Horizontal size is kept.
			bounds.Inflate(0, -_appointmentMargin);
			// A single-day view uses the day corner radius and a multi-day view uses the week
			// radius. The same radius is reused for the category strip.
			var margin = _days.Count == 1 ? _appointmentDayCornerRadius : _appointmentWeekCornerRadius;

			var appointmentBackColor = _appointmentBackground;
			// Transparent means the appointment has no colour of its own, so the default
			// appointment background is used.
			if (appointment.BackgroundColor != Color.Transparent)
			{
				appointmentBackColor = appointment.BackgroundColor;
			}
			var appointmentPaint = GraphicsHelper.CreateFillPaint(appointmentBackColor);
			// A draggable appointment gets a drop shadow so it looks lifted while it can be moved.
			if (appointment.IsDraggable)
			{
				appointmentPaint.SetShadowLayer(_appointmentDragShadowRadius, _appointmentDragShadowOffset, _appointmentDragShadowOffset, _appointmentBackgroundShadow);
			}

			// Accepted items are filled, Unconfirmed and Cancelled items get a white fill with a
			// 2dp outline in the appointment's own colour, and Declined items are hatched. Any
			// other status value throws.
			switch (appointment.AppointmentStatus)
			{
				case ScheduleItemStatus.Accepted:
					canvas.DrawRoundRect(bounds.ToRectF(), margin, margin, appointmentPaint);
					break;
				case ScheduleItemStatus.Unconfirmed:
				case ScheduleItemStatus.Cancelled:
					var solidBackgroundPaint = GraphicsHelper.CreateFillPaint(Color.White);
					canvas.DrawRoundRect(bounds.ToRectF(), margin, margin, solidBackgroundPaint);
					var tintStrokePaint = GraphicsHelper.CreateStrokePaint(appointment.BackgroundColor, GraphicsHelper.ConvertDipsToPixel(2f));
					canvas.DrawRoundRect(bounds.ToRectF(), margin, margin, tintStrokePaint);
					break;
				case ScheduleItemStatus.Declined:
					// Declined appointments that the user does not own are not drawn at all,
					// including no caption or handles.
					if (!appointment.IsOwner)
					{
						return;
					}
					// Hatching: each line runs at 45 degrees from lower-left to upper-right and
					// overshoots the box by the gap. Lines start at the right edge and step left
					// by width plus gap until they have passed the left edge by the larger box
					// dimension, so the diagonals cover the whole box. The clip hides the
					// overshoot, and Save/Restore removes the clip before the rim is drawn.
					var laserLineWidth = GraphicsHelper.ConvertDipsToPixel(2f);
					var laserLineGap = GraphicsHelper.ConvertDipsToPixel(10f);
					var laserOffsetXY = laserLineGap;
					var laserFillPaint = GraphicsHelper.CreateFillPaint(ColorHelper.LaserTint);
					var maxBoundsDimension = bounds.Width > bounds.Height ? bounds.Width : bounds.Height;
					canvas.Save();
					canvas.ClipRect(bounds.ToRectF());
					canvas.DrawRoundRect(bounds.ToRectF(), margin, margin, laserFillPaint);
					var laserLinePaint = GraphicsHelper.CreateStrokePaint(ColorHelper.LaserLight, laserLineWidth);
					for (var lineStartX = bounds.X + bounds.Width; lineStartX >= bounds.X - maxBoundsDimension; lineStartX -= (laserLineWidth + laserLineGap))
					{
						canvas.DrawLine(lineStartX - laserOffsetXY, bounds.Y + laserOffsetXY + bounds.Height, lineStartX + laserOffsetXY + bounds.Height, bounds.Y - laserOffsetXY, laserLinePaint);
					}

					canvas.Restore();
					var laserRimPaint = GraphicsHelper.CreateStrokePaint(ColorHelper.Laser, GraphicsHelper.ConvertDipsToPixel(2f));
					canvas.DrawRoundRect(bounds.ToRectF(), margin, margin, laserRimPaint);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// The category strip is shown only for non-connection appointments that have a
			// category colour and, after the margin shrink, are at least the minimum height. When
			// shown, the strip height plus padding is reserved at the bottom of the caption area.
			var showCategory = appointment.IsConnectionAppointment == false && appointment.CategoryColor.HasValue && bounds.Height >= _appointmentCategoryMinHeight;

			var captionBounds = bounds;
			if (showCategory)
			{
				captionBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height - _appointmentCategoryHeight - _appointmentCategoryPadding);
			}

			var hourIconSize = GraphicsHelper.ConvertDipsToPixel(15);
			// A declined appointment wide enough for it gets a 15dp icon in its top-left corner,
			// and the caption area starts below the icon. The icon is placed from bounds, not
			// captionBounds.
			if (appointment.AppointmentStatus == ScheduleItemStatus.Declined &&
				captionBounds.Width >= hourIconSize + _appointmentTextPadding)
			{
				captionBounds.Y += hourIconSize + _appointmentTextPadding;
				captionBounds.Height -= hourIconSize + _appointmentTextPadding;
				var hourIcon = ImageSourceHelper.DeclinedAppointmentIcon.ToBitmapDrawable(MainActivity.Instance);
				hourIcon.Bounds = new Rect((int)bounds.Left + _appointmentTextPadding, (int)bounds.Top + _appointmentTextPadding, (int)bounds.Left + _appointmentTextPadding + hourIconSize, (int)bounds.Top + _appointmentTextPadding + hourIconSize);
				hourIcon.Draw(canvas);
			}

			captionBounds.Inflate(-_appointmentTextPadding, -_appointmentTextPadding);

			var dip = DrawingHelper.StringSize("A", _appointmentDescriptionTextSize);
			// The caption is skipped when the padded area is narrower than one "A". Connection
			// appointments in a non-accepted status use black text; all others use a colour that
			// contrasts with the fill colour. Cancelled items are struck through.
			if (captionBounds.Width >= dip.Width)
			{
				var textPaint = GraphicsHelper.CreateTextPaint((appointment.IsConnectionAppointment && (appointment.AppointmentStatus == ScheduleItemStatus.Declined || appointment.AppointmentStatus == ScheduleItemStatus.Unconfirmed || appointment.AppointmentStatus == ScheduleItemStatus.Cancelled)) ? Color.Black : ColorHelper.TextColorContrast(appointmentBackColor), _appointmentDescriptionTextSize, false);
				textPaint.TextAlign = Paint.Align.Left;
				textPaint.StrikeThruText = appointment.AppointmentStatus == ScheduleItemStatus.Cancelled;
				canvas.DrawText(appointment.Caption, captionBounds.ToRectF(), Android.Text.Layout.Alignment.AlignNormal, textPaint, false);
			}

			if (showCategory)
			{
				// The strip is inset by the padding on the left, right and bottom of the
				// appointment box.
				var categoryBounds = new System.Drawing.RectangleF(bounds.X + _appointmentCategoryPadding, bounds.Bottom - _appointmentCategoryHeight - _appointmentCategoryPadding, bounds.Width - _appointmentCategoryPadding - _appointmentCategoryPadding, _appointmentCategoryHeight);

				var categoryPaint = GraphicsHelper.CreateFillPaint(appointment.CategoryColor.Value);
				canvas.DrawRoundRect(categoryBounds.ToRectF(), margin, margin, categoryPaint);

				// The category caption is centred in the strip, and only when the strip, after
				// horizontal padding, is at least one "A" wide.
				if (appointment.CategoryCaption != null)
				{
					var categoryTextBounds = categoryBounds;
					categoryTextBounds.Inflate(-_appointmentCategoryTextPadding, 0);
					var dip2 = DrawingHelper.StringSize("A", _appointmentCategoryTextSize);
					if (categoryTextBounds.Width >= dip2.Width)
					{
						var textPaint = GraphicsHelper.CreateTextPaint(ColorHelper.TextColorContrast(appointment.CategoryColor.Value), _appointmentCategoryTextSize, false);
						canvas.DrawText(appointment.CategoryCaption, categoryTextBounds.ToRectF(), Android.Text.Layout.Alignment.AlignCenter, textPaint, true);
					}
				}
			}

			// Resize handles are drawn as dots. They are shifted half a margin inward to match the
			// shrunk body and inset equally on both axes, so each dot is
			// _appointmentDragHandlePaintSize wide. Example: a 40px handle with a 10px paint size
			// gives paddingX 15. The colour is the fill colour lightened by 20%.
			if (appointment.IsDraggable)
			{
				var dragHandleFillPaint = GraphicsHelper.CreateFillPaint(ColorHelper.Lighten(appointmentBackColor, 0.2f));

				var topHandleBounds = appointment.TopResizeHandleBounds;
				topHandleBounds.Offset(0, _appointmentMargin / 2f);
				var bottomHandleBounds = appointment.BottomResizeHandleBounds;
				bottomHandleBounds.Offset(0, -(_appointmentMargin / 2f));
				var paddingX = (topHandleBounds.Width - _appointmentDragHandlePaintSize) / 2;

				topHandleBounds.Inflate(-paddingX, -paddingX);
				bottomHandleBounds.Inflate(-paddingX, -paddingX);

				canvas.DrawOval(topHandleBounds.ToRectF(), dragHandleFillPaint);
				canvas.DrawOval(bottomHandleBounds.ToRectF(), dragHandleFillPaint);
			}
		}

		/// <summary>
		/// Drawn only when one of the days is today. The slot used is the first one ending after
		/// now; with no such slot nothing is drawn. Example: a 9:00–10:00 slot 120px high at 9:15
		/// is 0.25 elapsed, so the line sits 30px below the slot's top.
		/// </summary>
		private void DrawCurrentTimeIndicator(Canvas canvas)
		{
			if (!_days.Any(d => d.Date == AppContext.Current.GetToday()))
			{
				return;
			}

			var now = AppContext.Current.GetNow().TimeOfDay;
			var currentTimeSlot = _timeSlots.FirstOrDefault(ts => ts.EndTime > now);

			if (currentTimeSlot == null)
			{
				return;
			}

			var slotDuration = currentTimeSlot.EndTime - currentTimeSlot.StartTime;
			var slotElapsed = now - currentTimeSlot.StartTime;
			var slotPercentageElapsed = Convert.ToSingle(slotElapsed.TotalHours / slotDuration.TotalHours);

			var currentTimeSlotHeight = currentTimeSlot.Bounds.Height;
			var slotElapsedHeight = currentTimeSlotHeight * slotPercentageElapsed;

			//Y offset of the indicator
			var indicatorY = currentTimeSlot.Bounds.Top + slotElapsedHeight;

			//Draw the line
			var timelineLinePaint = GraphicsHelper.CreateStrokePaint(_timelineLineColor, _timelineLineWidth);
			canvas.DrawLine(currentTimeSlot.Bounds.Left, indicatorY, currentTimeSlot.Bounds.Right, indicatorY, timelineLinePaint);

			//Draw the timeline circles
			var timelinePaint = GraphicsHelper.CreateFillPaint(_timelineLineColor);
			// Inflating a zero-size rectangle by half the size on each side gives a circle of
			// diameter _timelineEllipseSize, centred on each end of the line.
			var ellipseSize = _timelineEllipseSize / 2f;
			var start = new System.Drawing.RectangleF(currentTimeSlot.Bounds.Left, indicatorY, 0, 0);
			start.Inflate(ellipseSize, ellipseSize);
			canvas.DrawOval(start.ToRectF(), timelinePaint);
			var end = new System.Drawing.RectangleF(currentTimeSlot.Bounds.Right, indicatorY, 0, 0);
			end.Inflate(ellipseSize, ellipseSize);
			canvas.DrawOval(end.ToRectF(), timelinePaint);
		}

		/// <summary>
		/// Runs once the view has a real size, which ScrollToCurrentTime needs to compute the
		/// offset.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			ScrollToCurrentTime();
		}

		/// <summary>
		/// Returns early only when the height is not positive and a scroll has already happened;
		/// otherwise it scrolls the parent to the current-time offset and records that it did.
		/// </summary>
		private void ScrollToCurrentTime()
		{
			if (Height <= 0 && _onSchedulerScrolled)
			{
				return;
			}
			_parent.ScrollTo(0, GetCurrentTimeIndicatorYCoordinate());
			_onSchedulerScrolled = true;
		}

		/// <summary>
		/// Uses the same slot interpolation as the indicator, then returns a scroll offset that
		/// puts the indicator in the middle of the parent's viewport. It returns 0 when no slot
		/// ends after now, when the indicator is within the top half-screen, or when the canvas
		/// fits inside the parent. Example: indicator at 900 with a 600px parent gives 600.
		/// </summary>
		private int GetCurrentTimeIndicatorYCoordinate()
		{
			var now = AppContext.Current.GetNow().TimeOfDay;
			var currentTimeSlot = _timeSlots.FirstOrDefault(ts => ts.EndTime > now);

			if (currentTimeSlot == null)
			{
				return 0;
			}

			var slotDuration = currentTimeSlot.EndTime - currentTimeSlot.StartTime;
			var slotElapsed = now - currentTimeSlot.StartTime;
			var slotPercentageElapsed = Convert.ToSingle(slotElapsed.TotalHours / slotDuration.TotalHours);

			var currentTimeSlotHeight = currentTimeSlot.Bounds.Height;
			var slotElapsedHeight = currentTimeSlotHeight * slotPercentageElapsed;

			//Y offset of the indicator
			var indicatorY = currentTimeSlot.Bounds.Top + slotElapsedHeight;

			//Offset Y so it's not getting cut off at the bottom if it's near the end of the canvas
			var canvasHeight = Height;
			var screenHeight = _parent.Height;

			var halfScreenHeight = screenHeight / 2;

			if (indicatorY <= halfScreenHeight || canvasHeight <= screenHeight)
			{
				return 0;
			}

			var tempIndicatorY = indicatorY - halfScreenHeight;

			if (tempIndicatorY > canvasHeight) return canvasHeight - 2;

			return (int)tempIndicatorY;
		}

		/// <summary>
		/// Down, up, cancel and move are all consumed so this view keeps receiving the rest of the
		/// gesture. Action is compared exactly, so multi-pointer actions go to the base class.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
			{
				HandleTouchDown(e);
				return true;
			}
			if (e.Action == MotionEventActions.Up)
			{
				HandleTouchUp(e);
				return true;
			}
			if (e.Action == MotionEventActions.Cancel)
			{
				HandleTouchCancelled(e);
				return true;
			}
			if (e.Action == MotionEventActions.Move)
			{
				HandleTouchMove(e);
				return true;
			}
			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// Draggable appointments are always the current selection, because
		/// ClearSelectedAppointment resets IsDraggable. Touching one starts a drag at once and
		/// moves the drag origin to the new point. Touching any other appointment clears the old
		/// selection and starts the selection delay. Touching empty space clears the selection and
		/// starts the add-new hold.
		/// </summary>
		private void HandleTouchDown(MotionEvent e)
		{
			MainActivity.RegisterTouchInfo(new TouchInfo(this, new System.Drawing.PointF(e.GetX(), e.GetY())));

			if (_disableSelection)
			{
				return;
			}

			_isTouchDown = true;
			var eventPoint = new System.Drawing.PointF(e.GetX(), e.GetY());
			var hitTestInfo = GetHitTestInfo(eventPoint);

			if (hitTestInfo.Target != HitTestTarget.None)
			{
				ClearAddNewDelayTimer();

				if (hitTestInfo.Appointment.IsDraggable)
				{
					BeginDrag(eventPoint);
				}
				else
				{
					ClearSelectedAppointment();
					CreateSelectionDelayTimer(hitTestInfo.Appointment, eventPoint);
				}
			}
			else
			{
				ClearSelectedAppointment();
				CreateAddNewDelayTimer(eventPoint);
			}
		}

		/// <summary>
		/// The selection timer is left running on purpose: if it fires later, it sees _isTouchDown
		/// false and treats the gesture as a tap.
		/// </summary>
		private void HandleTouchUp(MotionEvent e)
		{
			_isTouchDown = false;
			ClearDragDelayTimer();
			ClearAddNewDelayTimer();
			HandleSelectedAppointmentTouchUp();
		}

		/// <summary>
		/// A draggable selection is committed and cleared only when it was actually dragged or
		/// resized. Otherwise it stays selected with its handles, so a later touch can drag it. A
		/// non-draggable selection is a tap, and it opens after the draw delay.
		/// </summary>
		private void HandleSelectedAppointmentTouchUp()
		{
			if (SelectedAppointment == null)
			{
				return;
			}

			if (SelectedAppointment.IsDraggable)
			{
				if (SelectedAppointment.IsDraggingOrResizing)
				{
					AppointmentDragDropEnded(SelectedAppointment);
					ClearSelectedAppointment();
				}
			}
			else
			{
				//This handles the delay to ensure the draw is correct before navigating to the next page
				var appointment = SelectedAppointment;

				DelayedTask.StartNew(delegate(DelayedTask waitForDrawTask)
				{
					AppointmentSelected(appointment);
					ClearSelectedAppointment();
					ClearDragDelayTimer();
					Update();
				}, _selectedAppointmentDrawDelay, true);
			}
		}

		/// <summary>
		/// Pending timers are dropped, but the selection and any bounds changed by a drag are left
		/// as they are.
		/// </summary>
		private void HandleTouchCancelled(MotionEvent e)
		{
			_isTouchDown = false;
			ClearSelectionDelayTimer();
			ClearDragDelayTimer();
			ClearAddNewDelayTimer();
		}

		/// <summary>
		/// Moving beyond the tolerance cancels the pending selection, hold and add-new timers. Once
		/// top resize, bottom resize or drag has started it stays locked for the gesture. Before
		/// that, the finger must leave _dragStartLocation by the tolerance, and the hit target
		/// under the current point picks the mode; a point off the selected appointment does
		/// nothing.
		/// </summary>
		private void HandleTouchMove(MotionEvent e)
		{
			var eventPoint = new System.Drawing.PointF(e.GetX(), e.GetY());

			if (_selectionDelayTimer != null && DrawingHelper.DistanceTo(_selectionLocation, eventPoint) > _moveTolerance)
			{
				ClearSelectionDelayTimer();
				ClearDragDelayTimer();
			}

			if (_addNewDelayTimer != null && DrawingHelper.DistanceTo(_addNewLocation, eventPoint) > _moveTolerance)
			{
				ClearAddNewDelayTimer();
			}

			if (SelectedAppointment != null && SelectedAppointment.IsDraggable)
			{
				if (SelectedAppointment.IsTopResizing)
				{
					DoResize(SelectedAppointment, eventPoint, true);
				}
				else if (SelectedAppointment.IsBottomResizing)
				{
					DoResize(SelectedAppointment, eventPoint, false);
				}
				else if (SelectedAppointment.IsDragging)
				{
					DoDrag(SelectedAppointment, eventPoint);
				}
				else
				{
					if (DrawingHelper.DistanceTo(_dragStartLocation, eventPoint) < _moveTolerance)
					{
						return;
					}

					var hitTestInfo = GetHitTestInfo(eventPoint);
					if (hitTestInfo.Appointment == SelectedAppointment)
					{
						if (hitTestInfo.Target == HitTestTarget.AppointmentTopResizeHandle)
						{
							DoResize(SelectedAppointment, eventPoint, true);
						}
						else if (hitTestInfo.Target == HitTestTarget.AppointmentBottomResizeHandle)
						{
							DoResize(SelectedAppointment, eventPoint, false);
						}
						else if (hitTestInfo.Target == HitTestTarget.Appointment)
						{
							DoDrag(SelectedAppointment, eventPoint);
						}
					}
				}
			}
		}

		/// <summary>
		/// Union of all day rectangles, used as the area that drags and resizes are limited to. It
		/// indexes _days[0], so at least one day is required.
		/// </summary>
		private System.Drawing.RectangleF GetAllDaysBounds()
		{
			var bounds = _days[0].Bounds;
			for (var i = 1; i < _days.Count; i++)
			{
				bounds = bounds.UnionWith(_days[i].Bounds);
			}
			return bounds;
		}

		/// <summary>
		/// When the delay fires it selects and highlights the appointment and arms the hold timer
		/// at the touch-down location. If the finger has already lifted, it runs the tap path at
		/// once.
		/// </summary>
		private void CreateSelectionDelayTimer(SchedulerControlAppointment appointment, System.Drawing.PointF location)
		{
			ClearSelectionDelayTimer();

			_selectionLocation = location;
			_selectionDelayTimer = DelayedTask.StartNew(delegate (DelayedTask task)
			{
				if (_disableSelection)
				{
					return;
				}

				SetSelectedAppointment(appointment);
				Update();
				CreateDragDelayTimer(location);

				if (_isTouchDown == false)
				{
					HandleSelectedAppointmentTouchUp();
				}
			}, _selectionDelay, true);
		}

		private void ClearSelectionDelayTimer()
		{
			if (_selectionDelayTimer == null)
			{
				return;
			}

			_selectionDelayTimer.Cancel();
			_selectionDelayTimer = null;
		}

		/// <summary>
		/// Highlights every appointment with the same Source, so the pieces of an item spread over
		/// several days light up together.
		/// </summary>
		private void SetSelectedAppointment(SchedulerControlAppointment appointment)
		{
			SelectedAppointment = appointment;
			SelectedAppointment.IsHighlighted = true;
			foreach (var day in _days)
			{
				foreach (var a in day.Appointments)
				{
					a.IsHighlighted = IsRelatedAppointment(SelectedAppointment, a);
				}
			}
		}

		private bool IsRelatedAppointment(SchedulerControlAppointment appointment1, SchedulerControlAppointment appointment2)
		{
			return appointment1.Source == appointment2.Source;
		}

		/// <summary>
		/// An unfinished drag or resize is undone by restoring OriginalBounds. After a drop,
		/// AppointmentDragDropEnded has already set OriginalBounds to the snapped bounds, so
		/// nothing moves. All flags and highlights are reset and a redraw is requested.
		/// </summary>
		public void ClearSelectedAppointment()
		{
			if (SelectedAppointment == null)
			{
				return;
			}
			if (SelectedAppointment.IsDraggingOrResizing)
			{
				SelectedAppointment.Bounds = SelectedAppointment.OriginalBounds;
			}
			SelectedAppointment.IsHighlighted = false;
			SelectedAppointment.IsDraggable = false;
			SelectedAppointment.IsDragging = false;
			SelectedAppointment.IsTopResizing = false;
			SelectedAppointment.IsBottomResizing = false;
			SelectedAppointment = null;
			foreach (var day in _days)
			{
				foreach (var a in day.Appointments)
				{
					a.IsHighlighted = false;
				}
			}
			Update();
		}

		/// <summary>
		/// Fires BeginDrag with the touch-down point, not wherever the finger is when the hold
		/// expires.
		/// </summary>
		private void CreateDragDelayTimer(System.Drawing.PointF location)
		{
			ClearDragDelayTimer();

			_dragDelayTimer = DelayedTask.StartNew(delegate(DelayedTask task)
			{
				BeginDrag(location);
			}, _holdDelay, true);
		}

		private void ClearDragDelayTimer()
		{
			if (_dragDelayTimer == null)
			{
				return;
			}

			_dragDelayTimer.Cancel();
			_dragDelayTimer = null;
		}

		/// <summary>
		/// Does nothing without a drag callback, in read-only mode, with no selection, or when
		/// editing is refused. Otherwise it marks the selection draggable and snapshots its bounds,
		/// which DoDrag and DoResize offset from and ClearSelectedAppointment restores.
		/// </summary>
		private void BeginDrag(System.Drawing.PointF location)
		{
			if (_appointmentDragDropEndedCallback == null)
			{
				return;
			}

			if (IsReadOnly)
			{
				return;
			}

			if (SelectedAppointment == null)
			{
				return;
			}

			if (CanEditAppointment(SelectedAppointment) == false)
			{
				return;
			}

			_dragStartLocation = location;
			SelectedAppointment.IsDraggable = true;
			SelectedAppointment.OriginalBounds = SelectedAppointment.Bounds;
			Update();
		}

		/// <summary>
		/// Debounce: returns false while an earlier open is still inside its wait window. Otherwise
		/// it sets the flag, clears it after _openDialogWait on another thread, and returns true so
		/// the caller opens.
		/// </summary>
		private bool BeginOpenDialog()
		{
			if (_disableSelection)
			{
				return false;
			}

			_disableSelection = true;
			ServiceManager.ThreadingService.InvokeOnNewThread(async () =>
			{
				await Task.Delay(_openDialogWait);
				_disableSelection = false;
			});
			return true;
		}

		/// <summary>
		/// Does nothing without an add-new callback or in read-only mode. After the hold, the
		/// request goes through the same debounce as selection.
		/// </summary>
		private void CreateAddNewDelayTimer(System.Drawing.PointF location)
		{
			if (_addNewAppointmentCallback == null)
			{
				return;
			}

			if (IsReadOnly)
			{
				return;
			}

			ClearAddNewDelayTimer();

			_addNewLocation = location;
			_addNewDelayTimer = DelayedTask.StartNew(delegate(DelayedTask task)
			{
				if (BeginOpenDialog())
				{
					AddNewAppointment(_addNewLocation);
				}
			}, _holdDelay, true);
		}

		private void ClearAddNewDelayTimer()
		{
			if (_addNewDelayTimer == null)
			{
				return;
			}

			_addNewDelayTimer.Cancel();
			_addNewDelayTimer = null;
		}

		/// <summary>
		/// A point outside every day does nothing. The new item covers exactly the slot under the
		/// point on that day's date; for example, a 10:00–10:30 slot gives 10:00 to 10:30 on that
		/// date.
		/// </summary>
		private void AddNewAppointment(System.Drawing.PointF location)
		{
			var day = _days.FirstOrDefault(d => d.Bounds.Contains(location));
			if (day == null)
			{
				return;
			}

			var timeSlot = _timeSlots.First(ts => ts.Bounds.Contains(location));
			var startTime = day.Date.Add(timeSlot.StartTime);
			var endTime = day.Date.Add(timeSlot.EndTime);

			var appointment = new NewAppointment
			{
				Caption = AppStrings.NewAppointment,
				StartTime = startTime,
				EndTime = endTime,
			};
			_addNewAppointmentCallback.Invoke(appointment);
		}

		/// <summary>
		/// Works from OriginalBounds and the vertical delta only. A top resize moves the top edge
		/// and keeps the bottom fixed; a bottom resize moves the bottom. Example: Y 200, H 120 with
		/// the top dragged up 40 gives Y 160, H 160. A result outside the days' vertical span or
		/// shorter than one slot is ignored.
		/// </summary>
		private void DoResize(SchedulerControlAppointment appointment, System.Drawing.PointF location, bool isTop)
		{
			var rawDeltaY = location.Y - _dragStartLocation.Y;
			var height = isTop ? appointment.OriginalBounds.Height - rawDeltaY : appointment.OriginalBounds.Height + rawDeltaY;
			var y = isTop ? (appointment.OriginalBounds.Y + rawDeltaY) : appointment.OriginalBounds.Y;
			var position = new System.Drawing.PointF(appointment.OriginalBounds.X, y);
			var size = new System.Drawing.SizeF(appointment.OriginalBounds.Width, height);
			var bounds = new System.Drawing.RectangleF(position, size);
			var allBounds = GetAllDaysBounds();
			var timeslotHeight = _timeSlots[0].Bounds.Height;

			if (bounds.Top < allBounds.Top || bounds.Bottom > allBounds.Bottom || bounds.Height < timeslotHeight)
			{
				return;
			}

			appointment.Bounds = bounds;
			if (isTop)
			{
				appointment.IsTopResizing = true;
			}
			else
			{
				appointment.IsBottomResizing = true;
			}
			Update();
		}

		/// <summary>
		/// Offsets OriginalBounds by the total delta from the drag start, then clamps it into the
		/// days area. Direction is judged from the total delta, not from the last move.
		/// </summary>
		private void DoDrag(SchedulerControlAppointment appointment, System.Drawing.PointF location)
		{
			var bounds = appointment.OriginalBounds;
			var deltaX = location.X - _dragStartLocation.X;
			var deltaY = location.Y - _dragStartLocation.Y;
			bounds.Offset(deltaX, deltaY);
			bounds = ConstrainBoundsToDraggableArea(bounds);
			var draggingDown = deltaY > 0;
			MoveParentContentOffsetForDrag(bounds, draggingDown);
			appointment.Bounds = bounds;
			appointment.IsDragging = true;
			Update();
		}

		/// <summary>
		/// Each edge that crosses the area is pushed back while the size is kept; the bottom and
		/// right checks run after top and left, so they win when the box is larger than the area.
		/// </summary>
		private System.Drawing.RectangleF ConstrainBoundsToDraggableArea(System.Drawing.RectangleF bounds)
		{
			var allDaysBounds = GetAllDaysBounds();

			if (bounds.Top < allDaysBounds.Top)
			{
				bounds = new System.Drawing.RectangleF(bounds.Left, allDaysBounds.Top, bounds.Width, bounds.Height);
			}
			if (bounds.Bottom > allDaysBounds.Bottom)
			{
				bounds = new System.Drawing.RectangleF(bounds.Left, allDaysBounds.Bottom - bounds.Height, bounds.Width, bounds.Height);
			}
			if (bounds.Left < allDaysBounds.Left)
			{
				bounds = new System.Drawing.RectangleF(allDaysBounds.Left, bounds.Top, bounds.Width, bounds.Height);
			}
			if (bounds.Right > allDaysBounds.Right)
			{
				bounds = new System.Drawing.RectangleF(allDaysBounds.Right - bounds.Width, bounds.Top, bounds.Width, bounds.Height);
			}
			return bounds;
		}

		/// <summary>
		/// When the dragged edge passes the visible edge of the parent, the parent scrolls by the
		/// overflow. An overflow over 30px scrolls smoothly and a smaller one scrolls at once.
		/// Example: bottom 1250 with ScrollY 600 and a 600px parent gives a 50px overflow, so it
		/// smooth-scrolls to 650.
		/// </summary>
		private void MoveParentContentOffsetForDrag(System.Drawing.RectangleF appointmentBounds, bool draggingDown)
		{
			var offset = 30f;

			if (draggingDown)
			{
				var appointmentY = appointmentBounds.Bottom;
				var parentY = _parent.ScrollY + _parent.Height;

				if (appointmentY > parentY)
				{
					var rawYDiff = (int)Math.Round(appointmentY - parentY);

					var shouldSmoothScroll = rawYDiff > offset;
					var newOffset = new Point(_parent.ScrollX, _parent.ScrollY + rawYDiff);

					if (shouldSmoothScroll)
					{
						_parent.SmoothScrollTo(newOffset.X, newOffset.Y);
					}
					else
					{
						_parent.ScrollTo(newOffset.X, newOffset.Y);
					}
				}
			}
			else
			{
				var appointmentY = appointmentBounds.Top;
				var parentY = _parent.ScrollY;

				if (appointmentY < parentY)
				{
					var rawYDiff = (int)Math.Round(parentY - appointmentY);

					var shouldSmoothScroll = rawYDiff > offset;
					var newOffset = new Point(_parent.ScrollY, _parent.ScrollY - rawYDiff);

					if (shouldSmoothScroll)
					{
						_parent.SmoothScrollTo(newOffset.X, newOffset.Y);
					}
					else
					{
						_parent.ScrollTo(newOffset.X, newOffset.Y);
					}
				}
			}
		}

		/// <summary>
		/// Priority is top handles, then bottom handles, then appointment bodies, and the first
		/// appointment in day order wins each step. Handles count only on draggable appointments,
		/// so a handle overlapping another body still resizes.
		/// </summary>
		private HitTestInfo GetHitTestInfo(System.Drawing.PointF location)
		{
			var topResizeHandleAppointment = _days.SelectMany(d => d.Appointments).FirstOrDefault(a => a.IsDraggable && a.TopResizeHandleBounds.Contains(location));
			if (topResizeHandleAppointment != null)
			{
				return new HitTestInfo
				{
					Appointment = topResizeHandleAppointment,
					Target = HitTestTarget.AppointmentTopResizeHandle
				};
			}

			var bottomResizeHandleAppointment = _days.SelectMany(d => d.Appointments).FirstOrDefault(a => a.IsDraggable && a.BottomResizeHandleBounds.Contains(location));
			if (bottomResizeHandleAppointment != null)
			{
				return new HitTestInfo
				{
					Appointment = bottomResizeHandleAppointment,
					Target = HitTestTarget.AppointmentBottomResizeHandle
				};
			}

			var appointment = _days.SelectMany(d => d.Appointments).FirstOrDefault(a => a.Bounds.Contains(location));
			if (appointment != null)
			{
				return new HitTestInfo
				{
					Appointment = appointment,
					Target = HitTestTarget.Appointment
				};
			}

			return new HitTestInfo
			{
				Appointment = null,
				Target = HitTestTarget.None
			};
		}

		/// <summary>
		/// Goes through the BeginOpenDialog debounce, so quick repeated taps open only one dialog.
		/// </summary>
		private void AppointmentSelected(SchedulerControlAppointment appointment)
		{
			if (_appointmentSelectedCallback == null)
			{
				return;
			}

			if (BeginOpenDialog())
			{
				_appointmentSelectedCallback.Invoke(appointment.Source);
			}
		}

		/// <summary>
		/// Snaps a dropped appointment to whole slots. The length is the height divided by the
		/// first slot's height, rounded; for example 170px over 60px slots gives 3 slots. The day
		/// chosen is the intersecting day whose union with the box is narrowest, meaning the one it
		/// overlaps most. The start is the slot whose top is nearest the box's top.
		/// </summary>
		private void AppointmentDragDropEnded(SchedulerControlAppointment appointment)
		{
			var firstTimeSlot = _timeSlots.First();
			var appointmentLength = (firstTimeSlot.EndTime - firstTimeSlot.StartTime).TotalHours;
			var appointmentLengthInTimeSlots = (int)Math.Round(appointment.Bounds.Height / firstTimeSlot.Bounds.Height);
			var appointmentLengthInHours = TimeSpan.FromHours(appointmentLength * appointmentLengthInTimeSlots);
            var appointmentHeightPx = firstTimeSlot.Bounds.Height * appointmentLengthInTimeSlots;
			var day = _days.Where(d => d.Bounds.IntersectsWith(appointment.Bounds)).OrderBy(d => d.Bounds.UnionWith(appointment.Bounds).Width).First();

			//Determine the actual position of the appointment on screen
			var lastTimeSlot = _timeSlots.Last();
			var timeSlotMinDiff = _timeSlots.Min(ts => Math.Abs(appointment.Bounds.Top - ts.Bounds.Top));
			var closestTimeslot = _timeSlots.First(ts => Math.Abs(appointment.Bounds.Top - ts.Bounds.Top) == timeSlotMinDiff);

			//Check if the drop location is near the end of the timeslots. We should limit to the end of the timeslot.
			if (closestTimeslot.StartTime + appointmentLengthInHours > lastTimeSlot.EndTime)
            {
				//Limit should be the end of the timeslot minus the length
				var constrainedIndex = _timeSlots.Count - 1 - appointmentLengthInTimeSlots+1;
				closestTimeslot = _timeSlots[constrainedIndex];
            }

			//Now we have the date and the timeslot - update the object and save the changes to the appt object
			appointment.Bounds = new System.Drawing.RectangleF(day.Bounds.Left, closestTimeslot.Bounds.Top, appointment.Bounds.Width, appointmentHeightPx);
			// Updating OriginalBounds keeps the ClearSelectedAppointment call that follows from
			// moving the box back to where the drag began.
			appointment.OriginalBounds = appointment.Bounds;
			// The new times are written straight into Source before the callback runs, so the
			// callback sees the snapped start and end.
			appointment.Source.StartTime = day.Date.Add(closestTimeslot.StartTime);
			appointment.Source.EndTime = day.Date.Add(closestTimeslot.StartTime.Add(appointmentLengthInHours));
			Update();

			if (_appointmentDragDropEndedCallback != null)
			{
				_appointmentDragDropEndedCallback.Invoke(appointment.Source);
			}
		}

		private bool CanEditAppointment(SchedulerControlAppointment appointment)
		{
			// With no callback, every appointment counts as editable.
			return _canEditAppointmentCallback == null || _canEditAppointmentCallback.Invoke(appointment.Source);
		}

		private enum HitTestTarget
		{
			None,
			Appointment,
			AppointmentTopResizeHandle,
			AppointmentBottomResizeHandle
		}

		private class HitTestInfo
		{
			public SchedulerControlAppointment Appointment { get; set; }

			public HitTestTarget Target { get; set; }
		}

		/// <summary>
		/// Minimal IAppointment given to the add-new callback. Only the caption and times are set,
		/// so colours stay null and IsEditable stays false.
		/// </summary>
		private class NewAppointment : IAppointment
		{
			public DateTime StartTime { get; set; }

			public DateTime EndTime { get; set; }

			public string Caption { get; set; }

			public int? BackgroundColor { get; set; }

			public int? CategoryColor { get; set; }

			public string CategoryCaption { get; set; }

			public bool IsEditable { get; set; }
		}
	}
}
