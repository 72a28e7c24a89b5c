/*
 * Shows appointments on a vertical timeline of time slots, in day mode (one column) or week mode
 * (seven columns), with navigation toolbars above and, on tablets, a date slider below. Property
 * setters feed one rebuild path: UpdateVisibleRange fixes the date range, then Update rebuilds
 * slot geometry, then the day lists and appointment rectangles, and finally the toolbars and
 * title. The slot and day lists are shared by reference with the scroll-view canvas, which draws
 * them and reports taps, drags, swipes and edit requests back through delegates. Those callbacks
 * are re-raised as public events, and nothing is built until the control has a parent and a
 * non-zero width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Color = Android.Graphics.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace JalneTia
{
	/// <summary>
	/// Represents a control for displaying scheduling appointments
	/// on a timeline canvas that can be scrolled by date and time.
	/// </summary>
	public class SchedulerControl : LinearLayout, INotifyPropertyChanged
	{
		// Visual members
		ToolBar _weekViewTitle;
		/// <summary>
		/// Its title view and arrow buttons are recreated on every Update, so earlier click
		/// handlers go away with the old buttons.
		/// </summary>
		ToolBar _topToolbar;
		ToolBar _bottomToolbar;
		DateSlider _dateSlider;
		SchedulerControlScrollView _canvas;
		/// <summary>
		/// Temporary appointment added to the layout and highlighted while the add-new request
		/// waits 700 ms before it is raised; null otherwise.
		/// </summary>
		IAppointment _newAppointment;
		
		/// <summary>
		/// Pixel sizes and colours read from resources once in Initialize; the toolbar heights
		/// depend on whether the device is a tablet.
		/// </summary>
		int _weekViewTitleHeight;
		int _topToolbarHeight;
		bool _showBottomToolbar;
		int _bottomToolbarHeight;
		int _minBottomToolbarWidth;
		int _dayButtonsHeight;
		Color _backgroundColor;
		Color _lineColor;
		int _horizontalMargin;
		int _verticalMargin;
		int _slotMinHeight;
		int _dateSliderHeight;
		int _dateSliderWidth;
		int _nextPrevButtonWidth;
		int _dayHeaderTextSize;
		Color _headerTextColor;
		Color _todayHeaderTextColor;

		/// <summary>
		/// Handed to the canvas constructor once, so these lists must only be cleared and refilled,
		/// never reassigned, or the canvas would keep drawing stale lists.
		/// </summary>
		List<SchedulerControlDay> _prevDays = new List<SchedulerControlDay>();
		List<SchedulerControlDay> _currentDays = new List<SchedulerControlDay>();
		List<SchedulerControlDay> _nextDays = new List<SchedulerControlDay>();
		List<SchedulerControlTimeSlot> _timeSlots = new List<SchedulerControlTimeSlot>();
		
		/// <summary>
		/// Any enumerable of IAppointment items; if it also raises collection-change notifications,
		/// each change triggers a full rebuild.
		/// </summary>
		System.Collections.IEnumerable _appointmentsSource;

		// View-model members
		SchedulerViewMode _viewMode;
		/// <summary>
		/// Set from the clock without trimming; only values assigned through CurrentDate are cut to
		/// the start of the day.
		/// </summary>
		DateTime _currentDate = AppContext.Current.GetNow();
		DateTime _visibleRangeStart = DateTimeHelper.GetNow();
		DateTime _visibleRangeEnd = DateTimeHelper.GetNow();

		/// <summary>
		/// Defaults give a 6:00 to 18:00 day in 30-minute slots, with hour labels on the full
		/// hours.
		/// </summary>
		TimeSpan _dayStart = TimeSpan.FromHours(6);
		TimeSpan _dayEnd = TimeSpan.FromHours(18);
		TimeSpan _timeSlotDuration = TimeSpan.FromMinutes(30);
		TimeSpan _minorTimeSlotDuration = TimeSpan.FromMinutes(30);
		TimeSpan _majorTimeSlotDuration = TimeSpan.FromMinutes(60);
		bool _isReadOnly;
		
		/// <summary>
		/// Occurs when any public property of this control changes value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		// Events
		public event EventHandler<AppointmentEventArgs> AppointmentSelected;
		public event EventHandler<AppointmentEventArgs> AppointmentDragDropEnded;
		public event EventHandler<AppointmentEventArgs> AddNewAppointmentRequested;
		public event EventHandler<AppointmentCancelEventArgs> EditAppointmentRequested;
		
		// Public Properties
		/// <summary>
		/// Gets or sets the data-source for this scheduler control.
		/// </summary>
		/// <value>An enumerable of appointments.</value>
		public System.Collections.IEnumerable AppointmentsSource
		{
			get
			{
				return _appointmentsSource;
			}
			set
			{
				// Assigning the same reference returns early, so the collection-change handler is
				// never attached twice.
				if (_appointmentsSource == value) return;
				
				// The handler is detached from the old source before the swap so that its later
				// changes stop rebuilding this control.
				if (_appointmentsSource != null && _appointmentsSource is System.Collections.Specialized.INotifyCollectionChanged)
				{
					((System.Collections.Specialized.INotifyCollectionChanged)_appointmentsSource).CollectionChanged -= AppointmentsSourceCollectionChanged;
				}
				
				_appointmentsSource = value;
				
				if (_appointmentsSource != null && _appointmentsSource is System.Collections.Specialized.INotifyCollectionChanged)
				{
					((System.Collections.Specialized.INotifyCollectionChanged)_appointmentsSource).CollectionChanged += AppointmentsSourceCollectionChanged;
				}
				
				// Rebuild is skipped inside Update while the control has no parent; in that case
				// the first size change triggers it.
				Update();
				
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		/// Gets or sets the mode in which the timeline canvas shows its contents.
		/// </summary>
		/// <value>The view mode.</value>
		public SchedulerViewMode ViewMode
		{
			get
			{
				return _viewMode;
			}
			set
			{
				// The visible range must be recomputed before Update, since UpdateDays reads
				// _visibleRangeStart.
				if (_viewMode == value) return;

				_viewMode = value;

				UpdateVisibleRange();
				Update();
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the current date whose contents is displayed in the timeline canvas.
		/// </summary>
		/// <value>The current date.</value>
		public DateTime CurrentDate
		{
			get
			{
				return _currentDate;
			}
			set
			{
				if (_currentDate == value) return;

				// Stored at midnight; for example 14:35 on a date becomes 00:00 of that date,
				// which UpdateDays relies on when adding DayStart to each date.
				_currentDate = DateTimeHelper.StartOfDay(value);
				UpdateVisibleRange();
				Update();
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Gets the starting date of the date range that is displayed in the timeline canvas.
		/// </summary>
		public DateTime VisibleRangeStart
		{
			get
			{
				return _visibleRangeStart;
			}
			// Set only by UpdateVisibleRange, which raises a change notification for each side
			// that actually moves.
			private set
			{
				if (_visibleRangeStart == value) return;
				
				_visibleRangeStart = value;

				RaisePropertyChanged();
			}
		}

		public DateTime VisibleRangeEnd
		{
			get
			{
				return _visibleRangeEnd;
			}
			private set
			{
				if (_visibleRangeEnd == value) return;

				_visibleRangeEnd = value;

				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the start time of the day.
		/// </summary>
		/// <value>The start time of the day.</value>
		public TimeSpan DayStart
		{
			get
			{
				return _dayStart;
			}
			set
			{
				if (_dayStart == value) return;
				
				_dayStart = value;
				Update();
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		/// Gets or sets the end time of the day.
		/// </summary>
		/// <value>The end time of the day.</value>
		public TimeSpan DayEnd
		{
			get
			{
				return _dayEnd;
			}
			set
			{
				if (_dayEnd == value) return;
				
				_dayEnd = value;
				Update();
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		/// Gets or sets the duration of a time slot.
		/// </summary>
		/// <value>The duration of the time slot.</value>
		public TimeSpan TimeSlotDuration
		{
			get
			{
				return _timeSlotDuration;
			}
			set
			{
				if (_timeSlotDuration == value) return;
				
				_timeSlotDuration = value;
				Update();
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		/// Gets or sets the duration of a minor time slot.
		/// </summary>
		/// <value>The duration of a minor time slot.</value>
		public TimeSpan MinorTimeSlotDuration
		{
			get
			{
				return _minorTimeSlotDuration;
			}
			set
			{
				if (_minorTimeSlotDuration == value) return;
				
				_minorTimeSlotDuration = value;
				Update();
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		/// Gets or sets the duration of a major time slot.
		/// </summary>
		/// <value>The duration of a major time slot.</value>
		public TimeSpan MajorTimeSlotDuration
		{
			get
			{
				return _majorTimeSlotDuration;
			}
			set
			{
				if (_majorTimeSlotDuration == value) return;
				
				_majorTimeSlotDuration = value;
				Update();
				RaisePropertyChanged();
			}
		}
		
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly == value) return;
				
				_isReadOnly = value;
				// Only forwarded to the canvas; no rebuild is needed because the layout does not
				// depend on this flag.
				_canvas.IsReadOnly = value;
				
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		/// Created first in Initialize and disposed through Unbind.
		/// </summary>
		public LegacyBindingCollection LegacyBindings { get; private set; }
		
		// Constructors
		public SchedulerControl(Context context)
			: base(context)
		{
			Initialize();
		}
		
		public SchedulerControl(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}
		
		protected SchedulerControl (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
			Initialize();
		}
		
		/// <summary>
		/// Shared by all three constructors, including the one Android uses to re-wrap an existing
		/// Java object.
		/// </summary>
		private void Initialize()
		{
			LegacyBindings = new LegacyBindingCollection(this);
			
			// Initialize properties
			Orientation = Orientation.Vertical;
			// Run before any view exists; it only sets fields and raises PropertyChanged, so it
			// does not touch views that are not created yet.
			UpdateVisibleRange();
			
			// Initialize styles
			_minBottomToolbarWidth = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlMinBottomToolbarWidth);
			
			_dayButtonsHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlDayButtonsHeight);
			_horizontalMargin = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlTimelineHorizontalMargin);
			_verticalMargin = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlTimelineVerticalMargin);
			_slotMinHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlSlotMinHeight);
			
			_dateSliderHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlDateSliderHeight);
			_dateSliderWidth = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlDateSliderWidth);
			
			_nextPrevButtonWidth = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlNextPrevButtonWidth);
			
			// Tablets get the bottom toolbar and the regular sizes; other devices get the small
			// sizes and no bottom toolbar, so _bottomToolbar and _dateSlider stay null there.
			if (ServiceManager.DeviceService.DeviceType == DeviceType.Tablet)
			{
				_showBottomToolbar = true;
				_topToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlTopToolbarHeight);
				// Both tablet and phone take the bottom height from the same top-toolbar dimension
				// as the top toolbar.
				_bottomToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlTopToolbarHeight);
				_dayHeaderTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlDayHeaderTextSize);
			}
			else
			{
				_showBottomToolbar = false;
				_topToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlTopToolbarHeightSmall);
				_bottomToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlTopToolbarHeightSmall);
				_dayHeaderTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlDayHeaderTextSizeSmall);
			}
			
			// Read here together with the other styling; the header colours are used when the
			// title views are built.
			_backgroundColor = new Color(ContextCompat.GetColor(Context, Resource.Color.SchedulerControlBackground));
			_lineColor = new Color(ContextCompat.GetColor(Context, Resource.Color.SchedulerControlLine));
			_headerTextColor = new Color(ContextCompat.GetColor(Context, Resource.Color.SchedulerControlTimelineHeaderText));
			_todayHeaderTextColor = new Color(ContextCompat.GetColor(Context, Resource.Color.SchedulerControlTimelineHeaderTodayText));

			// Initialize views
			_weekViewTitleHeight = _topToolbarHeight - 26;
			
			_weekViewTitle = new ToolBar(Context);
			_weekViewTitle.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, _weekViewTitleHeight);
			// Starts hidden; UpdateWeekViewTitle shows it only in week mode.
			_weekViewTitle.Visibility = ViewStates.Gone;
			_weekViewTitle.UsePadding = false;
			_weekViewTitle.ShowBottomBorder = false;
			
			_topToolbar = new ToolBar(Context);
			_topToolbar.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, _topToolbarHeight);

			// The four lists go in by reference and the delegates route canvas gestures back into
			// this control.
			_canvas = new SchedulerControlScrollView (Context, _timeSlots, _prevDays, _currentDays, _nextDays, DoAppointmentSelected, DoAppointmentDragDropEnded, DoAddNewAppointment, DoEditAppointmentRequested, DoSwipeBack, DoSwipeForward);
			// Zero height with weight 1 makes the canvas take whatever vertical space the toolbars
			// leave.
			_canvas.LayoutParameters = new LinearLayout.LayoutParams (LinearLayout.LayoutParams.MatchParent, 0, 1.0f);

			AddView(_weekViewTitle);
			AddView(_topToolbar);
			AddView(_canvas);

			// Child order sets the vertical layout: week title, top toolbar, canvas, then the
			// optional bottom toolbar.
			if (_showBottomToolbar)
			{
				ToolBarButton todayButton = new ToolBarButton(Context, SystemButtonType.Done, AppStrings.Today, OnMoveToTodayTapped);

				_dateSlider = new DateSlider(Context);
				_dateSlider.LayoutParameters = new ViewGroup.LayoutParams (_dateSliderWidth, _dateSliderHeight);
				_dateSlider.ViewMode = _viewMode;
				_dateSlider.DateChanged += OnHandleDateSliderDateChanged;
				
				_bottomToolbar = new ToolBar(Context);
				_bottomToolbar.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, _bottomToolbarHeight);
				_bottomToolbar.LeftView = todayButton;
				_bottomToolbar.TitleView = _dateSlider;
				AddView(_bottomToolbar);
			}
		}
		
		/// <summary>
		/// Call when the host is done with the control so the legacy bindings are disposed.
		/// </summary>
		public void Unbind ()
		{
			OnUnbind ();
		}

		/// <summary>
		/// Subclasses that override this should call the base so LegacyBindings still gets
		/// disposed.
		/// </summary>
		protected virtual void OnUnbind()
		{
			LegacyBindings.Dispose ();
		}

		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
			// UpdateSize is posted back to the main thread rather than called here, so the rebuild
			// runs after the current layout pass has finished.
			base.OnSizeChanged (w, h, oldw, oldh);
			
			// Let the parent layout finish applying all of its changes first, before calling back into us.
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(() =>
			{
				UpdateSize();
			});
		}
		
		/// <summary>
		/// The bottom toolbar shows only on tablets whose current width is at least the minimum
		/// dimension; on phones it is never created, so it is left alone.
		/// </summary>
		private void UpdateSize()
		{
			int width = Width;
			
			if (_showBottomToolbar && (width >= _minBottomToolbarWidth))
			{
				_bottomToolbar.Visibility = ViewStates.Visible;
			}
			else if (_showBottomToolbar)
			{
				_bottomToolbar.Visibility = ViewStates.Gone;
			}

			Update();
		}

		/// <summary>
		/// Highlight and scroll in view the appointment provided.
		/// </summary>
		/// <param name="appointment">The appointment to scroll in view.</param>
		public void HighlightAppointment(IAppointment appointment, bool scrollInToView, bool animated)
		{
			// Searches only the current range, so an appointment in the hidden previous or next
			// range is not found and the call does nothing.
			SchedulerControlAppointment matchingAppointment =
				(from d in _currentDays
				from a in d.Appointments
				where a.Source == appointment
				select a).FirstOrDefault();

			if (matchingAppointment == null)
				return;
			
			// The flag survives later rebuilds because UpdateDays gathers highlighted sources
			// before clearing the day lists.
			matchingAppointment.IsHighlighted = true;
			_canvas.Update ();

			if (scrollInToView)
			{
				// Only the vertical offset is used, so the canvas scrolls to the top edge of the
				// appointment.
				Point location = DrawingHelper.ToPoint(matchingAppointment.Bounds.Location);

				if (animated)
					_canvas.SmoothScrollTo(0, location.Y);
				else
					_canvas.ScrollTo(0, location.Y);
			}
		}

		/// <summary>
		/// Always ends in day mode; when today is already current, only the mode changes.
		/// </summary>
		public void MoveToToday()
		{
			ViewMode = SchedulerViewMode.Day;
			var today = AppContext.Current.GetToday();
			// Compared against _currentDate, which CurrentDate keeps at midnight, so the early
			// return works when today is the date that was set last.
			if (_currentDate == today)
				return;
			
			CurrentDate = today;
		}

		#region Update methods
		private void UpdateWeekViewTitle()
		{
			// Today's colour is used when today falls anywhere inside the visible week.
			Color textColor = DateTimeHelper.IsBetween(AppContext.Current.GetToday(), VisibleRangeStart.Date, VisibleRangeEnd.Date) ? _todayHeaderTextColor : _headerTextColor;

			// Asks DateTimeHelper for the month that dominates the week starting at
			// VisibleRangeStart, and shows it as month and year.
			var title = DateTimeHelper.GetDominantMonthInWeek(VisibleRangeStart);

			var weekViewTitle = new TextView(Context);
			weekViewTitle.Text = DateTimeHelper.FormatMonthYear(title);
			weekViewTitle.SetTextColor(textColor);
			weekViewTitle.SetTextSize(ComplexUnitType.Px, _dayHeaderTextSize);
			weekViewTitle.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Center;
			
			_weekViewTitle.AllowTitleViewToFillRemainingSpace = true;
			_weekViewTitle.TitleView = weekViewTitle;
			// The title text is refreshed in every mode, but the bar is shown only in week mode.
			_weekViewTitle.Visibility = ViewMode != SchedulerViewMode.Week ? ViewStates.Gone : ViewStates.Visible;
		}
		
		private void UpdateTopToolbarButtons()
		{
			// _currentDays is empty until the canvas has a width and a source, and the week branch
			// below needs its first element.
			if (_currentDays.Count == 0)
				return;

			_topToolbar.AllowTitleViewToFillRemainingSpace = true;
			
			// Previous button
			var prevButton = new ToolBarButton(Context);
			// New buttons and handlers are made on each call; assigning them replaces the previous
			// views.
			prevButton.StyleTransparentButtonWithImage(Resource.Drawable.navigation_previous_item);
			prevButton.SetWidth(_nextPrevButtonWidth);
			prevButton.Click += (sender, e) =>
			{
				OnMovePreviousTapped();
			};
			_topToolbar.LeftView = prevButton;

			// Next button
			var nextButton = new ToolBarButton(Context);
			nextButton.StyleTransparentButtonWithImage(Resource.Drawable.navigation_next_item);
			nextButton.SetWidth(_nextPrevButtonWidth);
			nextButton.Click += (sender, e) =>
			{
				OnMoveNextTapped();
			};
			_topToolbar.RightView = nextButton;

			// Day mode shows the long date as text; week mode shows a radio bar with one button
			// per day that jumps to that day.
			if (_viewMode == SchedulerViewMode.Day)
			{
				string title = DateTimeHelper.FormatLongDate(_currentDate);
				// Compares the date part with today to choose the highlight colour.
				Color textColor = _currentDate.Date == AppContext.Current.GetToday() ? _todayHeaderTextColor : _headerTextColor;
				
				var weekViewTitle = new TextView(Context);
				weekViewTitle.Text = title;
				weekViewTitle.SetTextColor(textColor);
				weekViewTitle.SetTextSize(ComplexUnitType.Px, _dayHeaderTextSize);
				weekViewTitle.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Center;


				_topToolbar.TitleView = weekViewTitle;
			}
			else
			{
				var daySelector = new JalneTia.RadioBar(Context);

				// The header font starts at the week-view size and grows one pixel at a time up to
				// the max size while the first day's header still fits.
				var textSize = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlWeekViewDayHeaderTextSize);

				// The first day's header text is the sample measured for the fit.
				SchedulerControlDay firstDay = _currentDays.First();
				string longestString = GetDayOfWeekHeader(firstDay);
				// Ten dips are kept free from each column width so the text does not touch its
				// neighbours.
				var margin = Context.DipsToPixels(10);
				float maxWidth = firstDay.Bounds.Width - margin;
				var maxTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.SchedulerControlWeekViewDayHeaderTextSizeMax);

				// Example: base 12 px, max 18 px, text fitting up to 15 px gives 15 px; if even 12
				// px overflows, the loop breaks at once and 12 is kept.
				for (int i = textSize; i <= maxTextSize; ++i)
				{
					var size = DrawingHelper.StringSize(longestString, i);
					if (size.Width > maxWidth)
						break;
					
					textSize = i;
				}
				
				daySelector.TextSize = textSize;
				// Picking a day button switches to day mode on that day, which rebuilds the
				// toolbar again.
				daySelector.SelectedValueChanged += (sender, e) =>
				{
					var day = (SchedulerControlDay)daySelector.SelectedValue;
					DayHeaderTapped(day);
				};

				// Each button stores its SchedulerControlDay as the selected value that the
				// handler above casts back.
				foreach (var day in _currentDays)
				{
					string text = GetDayOfWeekHeader(day);
					daySelector.AddButton(text, null, day);
				}

				_topToolbar.TitleView = daySelector;
			}
		}

		void UpdateVisibleRange()
		{
			// Day mode spans one day from start to end; week mode spans the week that
			// DateTimeHelper finds around the current date.
			if (_viewMode == SchedulerViewMode.Day)
			{
				VisibleRangeStart = DateTimeHelper.StartOfDay(_currentDate);
				VisibleRangeEnd = DateTimeHelper.EndOfDay(_currentDate);
			}
			else
			{
				VisibleRangeStart = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfWeek(_currentDate));
				VisibleRangeEnd = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfWeek(_currentDate));
			}
		}
		
		private void UpdateDateSlider()
		{
			// Null on phones, where no date slider is created.
			if (_dateSlider == null)
				return;

			_dateSlider.Date = _currentDate;
			_dateSlider.ViewMode = _viewMode;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Gets the string that represents the day of the week of the day provided.
		/// </summary>
		private string GetDayOfWeekHeader(SchedulerControlDay day)
		{
			// Returns DateTimeHelper's short day-of-month text for the day's date.
			return DateTimeHelper.GetShortDayOfMonth(day.Date);
		}

		private void DayHeaderTapped(SchedulerControlDay day)
		{
			// The mode is set before the date; when both change, Update runs twice and the second
			// pass uses the new date.
			ViewMode = SchedulerViewMode.Day;
			CurrentDate = day.Date;
		}

		/// <summary>
		/// Previous and next step by the length of the current mode.
		/// </summary>
		private void OnMovePreviousTapped()
		{
			MoveVisibleRangeStart(false);
		}
		
		private void OnMoveNextTapped()
		{
			MoveVisibleRangeStart(true);
		}
		
		private void OnMoveToTodayTapped()
		{
			MoveToToday();
		}
		
		/// <summary>
		/// Raised by the bottom slider on tablets; the setter cuts the date to midnight and returns
		/// early when nothing changed.
		/// </summary>
		private void OnHandleDateSliderDateChanged(object sender, EventArgs e)
		{
			CurrentDate = _dateSlider.Date;
		}
		
		/// <summary>
		/// Moves the current date by 1 day in day mode or 7 in week mode; the visible range follows
		/// through the CurrentDate setter.
		/// </summary>
		private void MoveVisibleRangeStart(bool forward)
		{
			int daysToAdd = GetDaysForMode();
			if (!forward)
				daysToAdd = -daysToAdd;
			
			CurrentDate = _currentDate.AddDays(daysToAdd);
		}

		/// <summary>
		/// Also sets how many columns each range holds and the divisor for column width.
		/// </summary>
		private int GetDaysForMode()
		{
			return _viewMode == SchedulerViewMode.Day ? 1 : 7;
		}
		
		/// <summary>
		/// The rebuild re-reads and re-sorts the source, so the event arguments are not needed.
		/// </summary>
		private void AppointmentsSourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The field keeps the collection that was assigned; sorting happens when the days are
			// built.
			Update();
		}

		/// <summary>
		/// Updates all bindable properties of this view.
		/// </summary>
		private void Update()
		{
			// Nothing is built before the control is attached to a parent.
			if (Parent == null)
			{
				return;
			}
			
			// The canvas goes first because the top toolbar needs the rebuilt _currentDays and
			// their widths.
			UpdateCanvas();
			UpdateTopToolbarButtons();
			UpdateDateSlider();
			UpdateWeekViewTitle();
		}
		
		private void UpdateCanvas()
		{
			// Selection is cleared because the appointment objects it pointed to are about to be
			// replaced.
			_canvas.ClearSelectedAppointment();
			// The order is required: days use the slot list for slot indices and heights, and
			// appointment bounds use both.
			UpdateTimeSlots();
			UpdateDays();
			UpdateAppointments();
			_canvas.Update();
		}

		/// <summary>
		/// Builds one slot per TimeSlotDuration from DayStart to DayEnd, stacked downward, and sets
		/// the canvas content height to match.
		/// </summary>
		private void UpdateTimeSlots()
		{
			// Do nothing until we know the size of the canvas
			if (Width == 0)
				return;
			
			// Equal start and end are allowed and give no slots.
			if (_dayEnd < _dayStart)
				throw new Exception("DayEnd cannot be before DayStart");
			
			// Slots are rebuilt from scratch each time; the canvas sees the same list instance.
			_timeSlots.Clear();

			var top = _verticalMargin;
			var bottom = _verticalMargin;

			var duration = _dayEnd - _dayStart;

			// Example: 6:00 to 18:00 with 30-minute slots gives 12 / 0.5 = 24 slots.
			int slotCount = (int)(Math.Ceiling(duration.TotalHours / _timeSlotDuration.TotalHours));

			// Slots share the canvas height less both margins, but never fall below the minimum;
			// with 24 slots and 1000 px free each is about 41 px.
			int slotHeight = Math.Max(_slotMinHeight, ((_canvas.Height - top - bottom) / Math.Max(1, slotCount)));

			var slotWidth = GetTimeSlotWidth();

			var height = Height;
			
			var y = top;
			var x = _horizontalMargin;
			int index = 0;
			
			// A start that is not on a slot boundary is rounded up: 6:10 with 30-minute slots
			// becomes 6:30, leaving 6:10 to 6:30 without a slot.
			var start = _dayStart;
			var dayStartRemainder = start.Ticks % _timeSlotDuration.Ticks;
			if (dayStartRemainder != 0)
			{
				start = start.Add(TimeSpan.FromTicks(_timeSlotDuration.Ticks - dayStartRemainder));
			}
			
			// The last slot may run past DayEnd when the span is not a whole number of slots.
			for (var time = start; time < _dayEnd; time += _timeSlotDuration)
			{
				var slot = new SchedulerControlTimeSlot();
				slot.StartTime = time;
				slot.EndTime = (time + _timeSlotDuration);
				// A slot is major when its start is a whole multiple of the major duration, for
				// example on every full hour with the 60-minute default.
				slot.IsMajorSlot = (time.TotalHours % _majorTimeSlotDuration.TotalHours) == 0;
				// Minor only when not major; with the defaults 6:30 is minor and 7:00 is major.
				slot.IsMinorSlot = !slot.IsMajorSlot && (time.TotalHours % _minorTimeSlotDuration.TotalHours) == 0;
				slot.Bounds = new RectangleF(x, y, slotWidth, slotHeight);
				
				if (slot.IsMajorSlot)
				{
					// Calculate currently displayed hour slot label
					var hoursValue = DateTimeHelper.GetToday().Add(slot.StartTime);
					// Only major slots get a caption, formatted as today's date plus the slot's
					// start time.
					slot.Caption = DateTimeHelper.FormatSchedulerHourLabel(hoursValue);
				}
				
				_timeSlots.Add(slot);

				y += slotHeight;
				index++;
			}

			// The bottom margin is added after the last slot, and the content is never shorter
			// than the control, so a short day still fills the view.
			y += _verticalMargin;
			if (y < height)
			{
				y = height;
			}

			_canvas.ContentSize = new Size(Width, y);
		}

		/// <summary>
		/// Full width minus the left and right margins.
		/// </summary>
		private int GetTimeSlotWidth()
		{
			return Width - _horizontalMargin - _horizontalMargin;
		}
		
		/// <summary>
		/// Integer division; any remainder pixels stay unused at the right edge.
		/// </summary>
		private int GetDayWidth()
		{
			return GetTimeSlotWidth() / GetDaysForMode();
		}

		private void UpdateDays()
		{
			// The highlighted sources are collected before the lists are cleared, so a highlight
			// set earlier is reapplied to the new appointment objects.
			var highlightedAppointments = _prevDays.Union(_currentDays).Union(_nextDays).SelectMany(d => d.Appointments.Where(a => a.IsHighlighted).Select(a => a.Source)).ToList();
			_prevDays.Clear ();
			_currentDays.Clear();
			_nextDays.Clear();

			// Do nothing until we know the size of the canvas
			if (Width == 0)
				return;
			
			if (_appointmentsSource == null)
				return;

			// Sorted by AppointmentHelper, and zero-length or reversed items are dropped, so they
			// never get a slot range.
			var appointments = AppointmentHelper.SortAppointmentItems(_appointmentsSource).Cast<IAppointment>().Where(x => x.EndTime > x.StartTime).ToList();
			// The pending new appointment is shown as a highlighted item until its delayed request
			// runs.
			if (_newAppointment != null)
			{
				appointments.Add(_newAppointment);
				highlightedAppointments.Add(_newAppointment);
			}

			// Three ranges of equal length are built back to back; in week mode starting Monday
			// the 10th, they start on the 3rd, the 10th and the 17th.
			var rangeStart = _visibleRangeStart.AddDays(-GetDaysForMode());
			UpdateDays(_prevDays, rangeStart, appointments, highlightedAppointments);

			rangeStart = rangeStart.AddDays(GetDaysForMode());
			UpdateDays(_currentDays, rangeStart, appointments, highlightedAppointments);

			rangeStart = rangeStart.AddDays(GetDaysForMode());
			UpdateDays(_nextDays, rangeStart, appointments, highlightedAppointments);
		}

		/// <summary>
		/// Adds one column per day of the mode starting at rangeStart, attaches the appointments
		/// that overlap each day's window, and records the slot indices they touch.
		/// </summary>
		private void UpdateDays(List<SchedulerControlDay> days, DateTime rangeStart, List<IAppointment> appointments, List<IAppointment> highlightedAppointments)
		{
			var dayWidth = GetDayWidth();
			// Each day is as tall as all its slots together, so it lines up with the slot list.
			float timeSlotsHeight = _timeSlots.Select(ts => ts.Bounds.Height).Sum();
			float y = _verticalMargin;

			for (int i = 0; i < GetDaysForMode(); i++)
			{
				var date = rangeStart.AddDays(i);
				DateTime dayStart = date.Add(_dayStart);
				DateTime dayEnd = date.Add(_dayEnd);

				// Columns are placed left to right starting at the left margin.
				float x = _horizontalMargin + i * dayWidth;
				
				var day = new SchedulerControlDay();
				day.Date = date;
				day.Bounds = new RectangleF(x, y, dayWidth, timeSlotsHeight);
				days.Add(day);

				// Appointments spanning several days are added to each day they overlap and placed
				// by their clipped times later.
				foreach (IAppointment appointment in appointments)
				{
					// The window is the day's DayStart to DayEnd; an appointment only touching
					// either edge is left out.
					if (appointment.EndTime <= dayStart)
						continue;
					if (appointment.StartTime >= dayEnd)
						continue;

					// A new wrapper per day, so highlight and bounds are kept per day.
					var a = new SchedulerControlAppointment(Context, appointment);
					a.IsHighlighted = highlightedAppointments.Contains(appointment);
					day.Appointments.Add(a);

					// Calculate the time slot range this appointment falls into
					int nextTimeSlotIndex = 0;
					// Sentinels stay at MaxValue and MinValue when no slot intersects the
					// appointment, for example when it lies in the gap left by rounding the start
					// up.
					a.StartTimeSlotIndex = int.MaxValue;
					a.EndTimeSlotIndex = int.MinValue;

					foreach (SchedulerControlTimeSlot timeSlot in _timeSlots)
					{
						DateTime startTime = date.Add(timeSlot.StartTime);
						DateTime endTime = date.Add(timeSlot.EndTime);

						// Tracks the lowest and highest slot index the appointment overlaps on
						// this date.
						if (a.IntersectsWith(startTime, endTime))
						{
							a.StartTimeSlotIndex = Math.Min(a.StartTimeSlotIndex, nextTimeSlotIndex);
							a.EndTimeSlotIndex = Math.Max(a.EndTimeSlotIndex, nextTimeSlotIndex);
						}

						nextTimeSlotIndex++;
					}
				}
			}
		}

		/// <summary>
		/// For each day, splits overlapping appointments into groups, places each group in a grid
		/// of slot rows and columns, widens items into free columns, and turns grid cells into
		/// rectangles.
		/// </summary>
		private void UpdateAppointments()
		{
			// Updates the bounds for appointments in each day. Appointments that intersect with each other
			// are shown side-by-side.

			foreach (var day in _prevDays.Union(_currentDays).Union(_nextDays))
			{
				// Days without appointments keep no groups and need no layout.
				if (day.Appointments.Count == 0)
					continue;

				List<List<SchedulerControlAppointment>> intersectingGroups = new List<List<SchedulerControlAppointment>>();

				// Group partly intersecting appointments together
				List<SchedulerControlAppointment> appointmentsToGroup = day.Appointments.ToList();
				// Each pass takes the first ungrouped appointment, collects everything linked to
				// it through chains of overlaps, and removes that group from the pool.
				while (appointmentsToGroup.Count > 0)
				{
					List<SchedulerControlAppointment> group = new List<SchedulerControlAppointment>();
					intersectingGroups.Add(group);

					CollectIntersectingGroup(day, appointmentsToGroup[0], appointmentsToGroup, group);
					foreach (SchedulerControlAppointment a in group)
					{
						appointmentsToGroup.Remove(a);
					}
				}
				
				// Go through each group and calculate the bounds for their appointments
				foreach (List<SchedulerControlAppointment> group in intersectingGroups)
				{
					int groupTimeSlotsStart, groupTimeSlotsEnd;
					GetGroupTimeSlotsStartAndEnd(group, out groupTimeSlotsStart, out groupTimeSlotsEnd);
					
					// One matrix row per slot from the group's first slot to its last; columns are
					// added on demand.
					AppointmentMatrix matrix = new AppointmentMatrix(groupTimeSlotsEnd - groupTimeSlotsStart + 1);

					// Scan each appointment and match it with an optimal position in the matrix
					foreach (SchedulerControlAppointment a in group)
					{
						// First-fit: try column 0, then 1 and so on until every row the item needs
						// is empty there.
						int columnIndex = 0;
						int startTimeSlotIndex = a.StartTimeSlotIndex - groupTimeSlotsStart; // Range start has to be non-negative
						int endTimeSlotIndex = startTimeSlotIndex + a.TimeSlotCount - 1;
						
						// Find the first column where the appointment fits:
						bool appointmentFitsInMatrix = false;
						// Always ends, because a newly added column is empty.
						while (appointmentFitsInMatrix == false)
						{
							appointmentFitsInMatrix = true;
							
							if (matrix.ColumnCount < columnIndex + 1)
							{
								matrix.AddColumn();
							}

							// This column must have empty cells from a.StartTimeSlotIndex to a.EndTimeSlotIndex
							for (int i = startTimeSlotIndex; i <= endTimeSlotIndex; i++)
							{
								if (matrix[columnIndex, i] != 0)
								{
									appointmentFitsInMatrix = false;
									break;
								}
							}

							if (appointmentFitsInMatrix == false)
							{
								columnIndex++;
							}
						}

						// We have found a column and we can now write the appointment's index in all cells it in takes up:
						for (int i = startTimeSlotIndex; i <= endTimeSlotIndex; i++)
						{
							// Cells hold the 1-based position in the group; 0 marks an empty cell.
							int appointmentIndex = group.IndexOf(a) + 1; // Matrix has to be non-zero starts
							matrix[columnIndex, i] = appointmentIndex;
						}
					}
					
					// For each appointment, try to line up with other columns by taking up extra space in the matrix:
					foreach (SchedulerControlAppointment a in group)
					{
						int timeSlotIndex, columnIndex;
						int timeSlotCount = a.TimeSlotCount;
						int columnCount = 1;
						
						// Second pass: each item widens rightward one column at a time while the
						// next column is empty across all its rows.
						int appointmentIndex = group.IndexOf(a) + 1; // matrix uses one-based indexes
						// The first hit in row-major order is the item's top row in its placement
						// column.
						FindInMatrix(matrix, appointmentIndex, out columnIndex, out timeSlotIndex);

						// An item that wrote no cells is not found and is not widened.
						bool canTakeSpace = (columnIndex >= 0 && timeSlotIndex >= 0);

						while (canTakeSpace)
						{
							for (int i = timeSlotIndex; i < timeSlotIndex + timeSlotCount; i++)
							{
								// Example: a three-column matrix where item D sits in column 1 of
								// row 1 and column 2 of row 1 is empty; D takes column 2 and ends
								// up two columns wide.
								if (matrix.ColumnCount <= columnIndex + columnCount || matrix[columnIndex + columnCount, i] != 0)
								{
									canTakeSpace = false;
									break;
								}
							}

							if (canTakeSpace)
							{
								for (int i = timeSlotIndex; i < timeSlotIndex + timeSlotCount; i++)
								{
									matrix[columnIndex + columnCount, i] = appointmentIndex;
								}

								columnCount++;
							}
						}
					}
					
					// Finally, generate the appointment bounds based on the information learnt in the steps above:
					foreach (SchedulerControlAppointment a in group)
					{
						// Third pass: the span is counted again as consecutive columns holding
						// this item in its top row.
						int columnIndex, timeSlotIndex;
						int columnCount = 1;
						
						int appointmentIndex = group.IndexOf(a) + 1;
						FindInMatrix(matrix, appointmentIndex, out columnIndex, out timeSlotIndex);
						
						if (columnIndex >= 0 && timeSlotIndex >= 0)
						{
							for (int i = columnIndex + 1; i < matrix.ColumnCount; i++)
							{
								if (matrix[i, timeSlotIndex] != appointmentIndex)
								{
									break;
								}

								columnCount++;
							}
						}

						// Every item in a group shares the same column width, the day width
						// divided by the group's column count; two columns in a 200 px day give
						// 100 px each.
						float width = day.Bounds.Width / matrix.ColumnCount;
						float left = day.Bounds.Left + columnIndex * width;
						float right = left + width * columnCount;

						// Top and bottom use the appointment's times clipped to this date, so a
						// multi-day item fills only its part of each day.
						float top = CalculateYPosForTime(a.GetStartTimeForDate(day.Date).TimeOfDay);
						float bottom = CalculateYPosForTime(a.GetEndTimeForDate(day.Date).TimeOfDay);
						
						// Bounds are in canvas coordinates, which HighlightAppointment uses for
						// scrolling.
						a.Bounds = RectangleF.FromLTRB(left, top, right, bottom);
					}
				}
			}
		}

		/// <summary>
		/// Recursive flood fill: adds the appointment, then every item overlapping it on this day,
		/// and their overlaps in turn.
		/// </summary>
		private void CollectIntersectingGroup(SchedulerControlDay day, SchedulerControlAppointment appointment, List<SchedulerControlAppointment> items, List<SchedulerControlAppointment> grouped)
		{
			// Skips duplicates, so each item is in a group once even when it is reached from more
			// than one neighbour.
			if (!grouped.Contains(appointment))
				grouped.Add(appointment);
			
			// Collect all appointments that intersects with the appointment provided:
			foreach (var appointmentToTest in items)
			{
				// Overlap is tested on the other item's times clipped to this day.
				if (grouped.Contains(appointmentToTest) || !appointment.IntersectsWith(appointmentToTest.GetStartTimeForDate(day.Date), appointmentToTest.GetEndTimeForDate(day.Date)))
				{
					continue;
				}

				grouped.Add(appointmentToTest);
				// The recursion adds items to the same grouped list while the outer loop reads
				// only the items list, so the two never change under each other's enumeration.
				CollectIntersectingGroup(day, appointmentToTest, items, grouped);
			}
		}
		
		private void GetGroupTimeSlotsStartAndEnd(List<SchedulerControlAppointment> appointmentGroup, out int startTimeSlotIndex, out int endTimeSlotIndex)
		{
			// The group's row range runs from the earliest start slot to the latest end slot among
			// its members.
			startTimeSlotIndex = appointmentGroup.Select(a => a.StartTimeSlotIndex).Min();
			endTimeSlotIndex = appointmentGroup.Select(a => a.EndTimeSlotIndex).Max();
		}
		
		/// <summary>
		/// Returns the first cell in row-major order that holds the number, or -1 for both outputs
		/// when no cell does.
		/// </summary>
		private void FindInMatrix(AppointmentMatrix matrix, int number, out int columnIndex, out int timeSlotIndex)
		{
			for (int i = 0; i < matrix.TimeSlotCount; i++)
			{
				for (int j = 0; j < matrix.ColumnCount; j++)
				{
					if (matrix[j, i] == number)
					{
						columnIndex = j;
						timeSlotIndex = i;
						return;
					}
				}
			}

			// -1 signals that the item never got a cell.
			columnIndex = timeSlotIndex = -1;
		}

		/// <summary>
		/// Maps a time of day to a y position: clamped to the first slot's top or the last slot's
		/// bottom, otherwise interpolated inside the slot that holds it; needs at least one slot.
		/// </summary>
		private float CalculateYPosForTime(TimeSpan time)
		{
			if (time <= _dayStart)
			{
				return _timeSlots[0].Bounds.Top;
			}
			else if (time >= _dayEnd)
			{
				// Times at or after DayEnd clamp to the bottom of the last slot.
				return _timeSlots[_timeSlots.Count - 1].Bounds.Bottom;
			}
			
			// Search for the time slot that encapsulates the time provided:
			var ts = _timeSlots.FirstOrDefault(t => t.EndTime > time);
			
			// Calculate the percentage progress from start of the time slot to the time provided. Example: time slot starts at 10:00 and ends at 10:30, time is 10:10. then offsetPercentage = 0.333.
			var slotDuration = ts.EndTime - ts.StartTime;
			var offset = time - ts.StartTime;
			float offsetPercentage = Convert.ToSingle(offset.TotalHours / slotDuration.TotalHours);
			// Example: a slot at y = 500 with 60 px height, 10:00 to 10:30, and time 10:15 give
			// 0.5 × 60 = 30, so 530.
			float localOffset = ts.Bounds.Height * offsetPercentage;
			
			return ts.Bounds.Top + localOffset;
		}
		#endregion
		
		/// <summary>
		/// Called by the canvas when an appointment is tapped.
		/// </summary>
		private void DoAppointmentSelected(IAppointment appointment)
		{
			RaiseAppointmentSelected(new AppointmentEventArgs(appointment));
		}
		
		private void RaiseAppointmentSelected(AppointmentEventArgs e)
		{
			
			if (AppointmentSelected != null)
			{
				AppointmentSelected(this, e);
			}
		}

		private void DoAppointmentDragDropEnded(IAppointment appointment)
		{
			RaiseAppointmentDragDropEnded(new AppointmentEventArgs(appointment));
			
			// Rebuilt after the handlers run, so changes they make to the appointment's times
			// appear in the layout.
			UpdateCanvas ();
		}
		
		private void RaiseAppointmentDragDropEnded(AppointmentEventArgs e)
		{
			
			if (AppointmentDragDropEnded != null)
			{
				AppointmentDragDropEnded(this, e);
			}
		}

		/// <summary>
		/// Called by the canvas when the user asks to add an appointment at a spot.
		/// </summary>
		private void DoAddNewAppointment(IAppointment appointment)
		{
			RaiseAddNewAppointmentRequested(new AppointmentEventArgs(appointment));
		}

		private void RaiseAddNewAppointmentRequested(AppointmentEventArgs e)
		{
			// Without subscribers nothing happens, and no placeholder is shown.
			if (AddNewAppointmentRequested != null)
			{
				// Shown first as a highlighted placeholder so the user sees where the item goes
				// before the request is raised.
				_newAppointment = e.Appointment;
				UpdateCanvas ();
				
				// After 700 ms the placeholder field is cleared and the event is raised with the
				// same arguments; the canvas is not rebuilt here.
				DelayedTask.StartNew (task => 
				{
					_newAppointment = null;
					
					AddNewAppointmentRequested(this, e);
				}, TimeSpan.FromMilliseconds (700), true);
			}
		}
		
		/// <summary>
		/// Tells the canvas whether editing may go on: false for non-editable items, otherwise true
		/// unless a handler set IsCancelled.
		/// </summary>
		private bool DoEditAppointmentRequested(IAppointment appointment)
		{
			var args = new AppointmentCancelEventArgs(appointment);
			
			if (appointment.IsEditable)
			{
				RaiseEditAppointmentRequested(args);
			}
			else
			{
				// Non-editable appointments are refused without raising the event.
				args.IsCancelled = true;
			}
			
			return !args.IsCancelled;
		}

		private void RaiseEditAppointmentRequested(AppointmentCancelEventArgs e)
		{
			if (EditAppointmentRequested != null)
			{
				EditAppointmentRequested(this, e);
			}
		}

		/// <summary>
		/// A back swipe moves the date forward by one period.
		/// </summary>
		void DoSwipeBack()
		{
			MoveVisibleRangeStart(true);
		}
		
		/// <summary>
		/// A forward swipe moves the date back by one period.
		/// </summary>
		void DoSwipeForward()
		{
			MoveVisibleRangeStart(false);
		}
		
		/// <summary>
		/// Raises the property changed for the public property provided.
		/// </summary>
		/// <remarks>Raising this event will automatically update all bound controls.</remarks>
		void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
		{
			// The property name is filled in by the caller-member attribute, so setters call this
			// with no arguments.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
