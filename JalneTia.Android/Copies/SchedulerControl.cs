/*
 * Lays out a day or week calendar view. It has a top toolbar with navigation and day captions, a
 * scrolling canvas that draws time slots and appointments, and, on tablets, a bottom toolbar with
 * a Today button and a date slider. Property setters and navigation handlers all lead to Update,
 * which rebuilds in a fixed order: time slot rows from the day bounds, then day objects for the
 * previous, current and next range, then a column layout for overlapping appointments, then the
 * toolbars. The slot and day lists are created once and handed to the canvas, which reads them
 * while this class clears and refills them in place. Canvas callbacks come back out as the public
 * selection, drag, add and edit events.
 */
namespace JalneTia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Android.Content;
    using Android.Graphics;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using AndroidX.Core.Content;
    
    /// <summary>
    /// Each public setter returns early on an unchanged value, so setting a property to its current
    /// value neither rebuilds nor raises PropertyChanged.
    /// </summary>
    public class SchedulerControl : LinearLayout, INotifyPropertyChanged
    {
        #region Child Controls

        /// <summary>
        /// Its left, right and title views are replaced on every Update that has days to show.
        /// </summary>
        private ToolBar _topToolbar;
        private ToolBar _bottomToolbar;
        /// <summary>
        /// Created only when the bottom toolbar is shown, otherwise null, which UpdateDateSlider
        /// checks.
        /// </summary>
        private DateSlider _dateSlider;
        /// <summary>
        /// Created once in Initialize with the four lists below and never replaced.
        /// </summary>
        private SchedulerControlScrollView _canvas;

        #endregion
        #region Variables and Private Backing Fields

        /// <summary>
        /// These are the same list instances the canvas holds, so they must be cleared and
        /// refilled, never reassigned, or the canvas would keep reading the old lists.
        /// </summary>
        private List<SchedulerControlDay> _prevDays = new List<SchedulerControlDay>();
        private List<SchedulerControlDay> _currentDays = new List<SchedulerControlDay>();
        private List<SchedulerControlDay> _nextDays = new List<SchedulerControlDay>();
        /// <summary>
        /// One entry per row of the day, rebuilt by UpdateTimeSlots; day heights, slot indices and
        /// y positions are all derived from it.
        /// </summary>
        private List<SchedulerControlTimeSlot> _timeSlots = new List<SchedulerControlTimeSlot>();
        /// <summary>
        /// Starts at MinValue and holds midnight of the chosen day once set through CurrentDate.
        /// </summary>
        private DateTime _currentDate = DateTime.MinValue;
        private DateTime _visibleRangeStart = DateTime.MinValue;
        private DateTime _visibleRangeEnd = DateTime.MinValue;
        /// <summary>
        /// Non-null only between a drag-to-create and the delayed AddNewAppointmentRequested event;
        /// UpdateDays adds it as a highlighted appointment.
        /// </summary>
        private IAppointment _newAppointment;        
        private int _topToolbarHeight;
        private bool _showBottomToolbar;
        private int _bottomToolbarHeight;
        private int _minBottomToolbarWidth;
        private int _dayButtonsHeight;
        /// <summary>
        /// By default the day runs 6:00 to 18:00 in 30-minute rows, with every hour marked as a
        /// major row.
        /// </summary>
        private TimeSpan _dayStart = TimeSpan.FromHours(6);
        private TimeSpan _dayEnd = TimeSpan.FromHours(18);
        private TimeSpan _timeSlotDuration = TimeSpan.FromMinutes(30);
        private TimeSpan _minorTimeSlotDuration = TimeSpan.FromMinutes(30);
        private TimeSpan _majorTimeSlotDuration = TimeSpan.FromMinutes(60);
        private Android.Graphics.Color _backgroundColor;
        private Android.Graphics.Color _lineColor;
        private int _horizontalMargin;
        private int _verticalMargin;
        private int _slotMinHeight;
        private int _dateSliderHeight;
        private int _dateSliderWidth;
        private int _nextPrevButtonWidth;
        private int _dayHeaderTextSize;
        private Android.Graphics.Color _headerTextColor;
        private Android.Graphics.Color _todayHeaderTextColor;        
        private IEnumerable _appointmentsSource;
        private SchedulerViewMode _viewMode;
        private bool _isReadOnly;        

        #endregion
        #region Public Properties
        
        public IEnumerable AppointmentsSource
        {
            get { return _appointmentsSource; }
            set
            {
                if (_appointmentsSource == value) return;
                // Unsubscribing the old source first keeps a replaced collection from still
                // triggering rebuilds. Sources that don't implement INotifyCollectionChanged are
                // only re-read when this property is reassigned or something else calls Update.
                if (_appointmentsSource != null && _appointmentsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_appointmentsSource).CollectionChanged -= AppointmentsSourceCollectionChanged;
                }
                _appointmentsSource = value;
                if (_appointmentsSource != null && _appointmentsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_appointmentsSource).CollectionChanged += AppointmentsSourceCollectionChanged;
                }
                // Update is skipped while Parent is null, so a source set before the control is
                // attached is laid out by a later size change or property change.
                Update();
                RaisePropertyChanged();
            }
        }

        public SchedulerViewMode ViewMode
        {
            get { return _viewMode; }
            set
            {
                if (_viewMode == value) return;
                _viewMode = value;
                // The range must be recomputed before Update, because UpdateDays builds the three
                // day blocks from VisibleRangeStart.
                UpdateVisibleRange();
                Update();
                RaisePropertyChanged();
            }
        }

        public DateTime CurrentDate
        {
            get { return _currentDate; }
            set
            {
                // The guard compares the raw value, so a value on the current day but at 14:30
                // gets past it, is normalized back to midnight and still reruns Update and raises
                // PropertyChanged.
                if (_currentDate == value) return;
                _currentDate = DateTimeHelper.StartOfDay(value);
                UpdateVisibleRange();
                Update();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set only by UpdateVisibleRange.
        /// </summary>
        public DateTime VisibleRangeStart
        {
            get { return _visibleRangeStart; }
            private set
            {
                if (_visibleRangeStart == value) return;
                _visibleRangeStart = value;
                RaisePropertyChanged();
            }
        }

        public DateTime VisibleRangeEnd
        {
            get { return _visibleRangeEnd; }
            private set
            {
                if (_visibleRangeEnd == value) return;
                _visibleRangeEnd = value;
                RaisePropertyChanged();
            }
        }

        public TimeSpan DayStart
        {
            get { return _dayStart; }
            set
            {
                // Changing the day bounds rebuilds rows and layout but not the visible range,
                // which depends only on date and mode. DayEnd must not be before DayStart, or
                // UpdateTimeSlots throws on the next Update.
                if (_dayStart == value) return;
                _dayStart = value;
                Update();
                RaisePropertyChanged();
            }
        }

        public TimeSpan DayEnd
        {
            get { return _dayEnd; }
            set
            {
                if (_dayEnd == value) return;
                _dayEnd = value;
                Update();
                RaisePropertyChanged();
            }
        }

        public TimeSpan TimeSlotDuration
        {
            get { return _timeSlotDuration; }
            set
            {
                // Row count and row height both follow from this duration; UpdateTimeSlots rounds
                // an unaligned DayStart up to a multiple of it.
                if (_timeSlotDuration == value) return;
                _timeSlotDuration = value;
                Update();
                RaisePropertyChanged();
            }
        }

        public TimeSpan MinorTimeSlotDuration
        {
            get { return _minorTimeSlotDuration; }
            set
            {
                // The major and minor durations only decide how rows are flagged: a row starting
                // on a multiple of the major duration is major and gets a caption, otherwise one
                // starting on a multiple of the minor duration is minor.
                if (_minorTimeSlotDuration == value) return;
                _minorTimeSlotDuration = value;
                Update();
                RaisePropertyChanged();
            }
        }

        public TimeSpan MajorTimeSlotDuration
        {
            get { return _majorTimeSlotDuration; }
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
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value) return;
                _isReadOnly = value;
                // No Update runs; the flag is passed straight to the canvas.
                _canvas.IsReadOnly = value;
                RaisePropertyChanged();
            }
        }
        
        #endregion
        #region Public Events

        /// <summary>
        /// Created in Initialize and disposed through OnUnbind.
        /// </summary>
        public BindingCollection Bindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<AppointmentEventArgs> AppointmentSelected;

        public event EventHandler<AppointmentEventArgs> AppointmentDragDropEnded;

        public event EventHandler<AppointmentEventArgs> AddNewAppointmentRequested;

        /// <summary>
        /// Handlers can set IsCancelled to refuse the edit, and the outcome goes back to the canvas
        /// through DoEditAppointmentRequested.
        /// </summary>
        public event EventHandler<AppointmentCancelEventArgs> EditAppointmentRequested;
        
        #endregion
        #region Initialising the Control

        public SchedulerControl(Context context) : base(context)
        {
            Initialize();
        }

        public SchedulerControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor is used by the Android runtime when it wraps an existing Java object,
        /// so it runs the same setup as the others.
        /// </summary>
        protected SchedulerControl(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Reads sizes and colors from resources, then adds the child views from top to bottom,
        /// because a vertical LinearLayout stacks children in the order they are added.
        /// </summary>
        private void Initialize()
        {
            Bindings = new BindingCollection(this);

            this.Orientation = Android.Widget.Orientation.Vertical;
            _minBottomToolbarWidth = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_minBottomToolbarWidth);
            _dayButtonsHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dayButtonsHeight);
            _horizontalMargin = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_canvasHorizontalMargin);
            _verticalMargin = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_canvasVerticalMargin);
            _slotMinHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_slotMinHeight);
            _dateSliderHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dateSliderHeight);
            _dateSliderWidth = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dateSliderWidth);
            _nextPrevButtonWidth = Resources.GetDimensionPixelSize(Resource.Dimension.schedulerbar_navArrowButtonWidth);

            // Use different heights for phones and tablets
            if (ServiceManager.DeviceService.DeviceType == DeviceType.Tablet)
            {
                // Only tablets get the bottom toolbar; on phones _bottomToolbar and _dateSlider
                // stay null.
                _showBottomToolbar = true;
                _topToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_toolbarHeight);
                _bottomToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_toolbarHeight);
                _dayHeaderTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dayHeaderFontSize);
            }
            else
            {
                _showBottomToolbar = false;
                _topToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_toolbarHeightNarrow);
                _bottomToolbarHeight = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_toolbarHeightNarrow);
                _dayHeaderTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dayHeaderFontSizeNarrow);
            }

            // ContextCompat.GetColor returns a packed int, which is wrapped as a Color for the
            // text views.
            _backgroundColor = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.cal_cellBackground));
            _lineColor = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.cal_cellBorder));
            _headerTextColor = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.cal_dayHeaderText));
            _todayHeaderTextColor = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.cal_todayHeaderText));

            _topToolbar = new ToolBar(this.Context);
            _topToolbar.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, _topToolbarHeight);

            // The canvas gets the same list instances held here and reports taps, drags and swipes
            // back through these delegates.
            _canvas = new SchedulerControlScrollView(
                this.Context, 
                _timeSlots,
                _prevDays,
                _currentDays,
                _nextDays,
                DoAppointmentSelected,
                DoAppointmentDragDropEnded,
                DoAddNewAppointment,
                DoEditAppointmentRequested,
                DoSwipeBack,
                DoSwipeForward);
            // A height of 0 with weight 1 makes the canvas take all the vertical space left over
            // after the toolbars.
            _canvas.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, 0, 1);

            this.AddView(_topToolbar);
            this.AddView(_canvas);

            if (_showBottomToolbar)
            {
                // Create the Today button for the bottom toolbar.
                var doneButton = new ToolBarButton(
                    this.Context,
                    SystemButtonType.Done,
                    AppStrings.Today,
                    this.OnMoveToTodayTapped);

                // Create date slider
                _dateSlider = new DateSlider(this.Context);
                _dateSlider.LayoutParameters = new ViewGroup.LayoutParams(_dateSliderWidth, _dateSliderHeight);
                // This is still the default mode here; UpdateDateSlider keeps the slider in step
                // afterwards.
                _dateSlider.ViewMode = _viewMode;
                // Moving the slider sets CurrentDate, which recomputes the range and reruns the
                // layout.
                _dateSlider.DateChanged += this.OnHandleDateSliderDateChanged;

                // Create the bottom toolbar.
                _bottomToolbar = new ToolBar(this.Context);
                _bottomToolbar.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, _bottomToolbarHeight);
                _bottomToolbar.LeftView = doneButton;
                _bottomToolbar.TitleView = _dateSlider;

                this.AddView(_bottomToolbar);
            }
        }

        #endregion
        #region Unbinding Listeners Etc

        /// <summary>
        /// Disposes the binding collection through the overridable OnUnbind, so subclasses can add
        /// their own cleanup.
        /// </summary>
        public void Unbind()
        {
            OnUnbind();
        }

        protected virtual void OnUnbind()
        {
            this.Bindings.Dispose();
        }
        
        #endregion
        #region Handling Size Events

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // The size work is handed to the threading service's main-thread dispatch instead of
            // running inside the size callback.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => this.UpdateSize());
        }

        private void UpdateSize()
        {
            var width = this.Width;

            // On tablets the bottom toolbar is set to Gone, so it gives up its height, whenever
            // the width is below the resource minimum. On phones it does not exist, and both
            // branches are skipped.
            if (_showBottomToolbar && width >= _minBottomToolbarWidth)
            {
                _bottomToolbar.Visibility = ViewStates.Visible;
            }
            else if (_showBottomToolbar)
            {
                _bottomToolbar.Visibility = ViewStates.Gone;
            }

            // Width and canvas height feed row and column sizes, so every size change rebuilds the
            // layout.
            this.Update();
        }
        
        #endregion

        /// <summary>
        /// Looks only in the currently visible block and matches the wrapped source by reference.
        /// An appointment outside the range, or a different object with the same content, is
        /// ignored.
        /// </summary>
        public void HighlightAppointment(IAppointment appointment, bool scrollInToView, bool animated)
        {
            var schedulerAppointment = _currentDays
                .SelectMany(d => d.Appointments.Where(a => a.Source == appointment))
                .FirstOrDefault();

            if (schedulerAppointment == null) return;

            // The flag survives later rebuilds because UpdateDays collects highlighted sources
            // before clearing; nothing here clears earlier highlights.
            schedulerAppointment.IsHighlighted = true;
            _canvas.Update();

            if (scrollInToView)
            {
                // Only the top edge is used; the canvas scrolls vertically and X stays at 0.
                var appointmentLocation = schedulerAppointment.Bounds.Location.ToPoint();
                if (animated)
                {
                    _canvas.SmoothScrollTo(0, appointmentLocation.Y);
                }
                else
                {
                    _canvas.ScrollTo(0, appointmentLocation.Y);
                }
            }
        }

        /// <summary>
        /// Switches to Day mode first, then jumps to today only if the date differs; each step runs
        /// its own Update when it changes something.
        /// </summary>
        public void MoveToToday()
        {
            this.ViewMode = SchedulerViewMode.Day;
            var today = AppContext.Current.GetToday();
            if (_currentDate == today) return;
            this.CurrentDate = today;
        }

        #region Updating CHild Controls

        /// <summary>
        /// Builds fresh buttons and a fresh title view on every call, replacing the previous ones
        /// together with their click handlers.
        /// </summary>
        private void UpdateTopToolbarButtons()
        {
            // There are no days when the width is 0 or there is no source, so there is nothing to
            // label yet.
            if (_currentDays.Count == 0) return;

            _topToolbar.AllowTitleViewToFillRemainingSpace = true;

            // Previous button.
            var prevButton = new ToolBarButton(this.Context);
            prevButton.StyleTransparentButtonWithImage(Resource.Drawable.icon_sidemenu_arrow_prev);
            prevButton.SetWidth(_nextPrevButtonWidth);
            prevButton.Click += (a, b) => this.OnMovePreviousTapped();
            _topToolbar.LeftView = prevButton;

            // Next button.
            var nextButton = new ToolBarButton(this.Context);
            nextButton.StyleTransparentButtonWithImage(Resource.Drawable.icon_sidemenu_arrow_next);
            nextButton.SetWidth(_nextPrevButtonWidth);
            nextButton.Click += (a, b) => this.OnMoveNextTapped();
            _topToolbar.RightView = nextButton;

            if (_viewMode == SchedulerViewMode.Day)
            {
                var headerText = DateTimeHelper.FormatLongDate(_currentDate);
                var textColor = _currentDate.Date == AppContext.Current.GetToday()
                    ? _todayHeaderTextColor
                    : _headerTextColor;

                var titleView = new TextView(this.Context);
                titleView.Text = headerText;
                titleView.SetTextColor(textColor);
                titleView.SetTextSize(ComplexUnitType.Px, _dayHeaderTextSize);
                titleView.Gravity = GravityFlags.Center;

                _topToolbar.TitleView = titleView;
            }
            else
            {                
                var daySelector = new RadioBar(this.Context);

                // Find the largest text size at which the first day's caption fits the column width.
                var minTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dayHeaderFontSizeWeekly);
                // Only the first day's caption is measured, and the resulting size is used for
                // every day.
                var firstCurrentDay = _currentDays.First();

                var caption = GetDayOfWeekHeader(firstCurrentDay);
                // The column width minus 10 dips of padding.
                var maxWidth = firstCurrentDay.Bounds.Width - ContextExtensions.DipsToPixels(this.Context, 10);
                var maxTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.scheduler_dayHeaderFontSizeWeeklyMax);

                // Steps up from the minimum and stops at the first size that overflows, keeping
                // the last size that fit. With a minimum of 12, a maximum of 18 and an overflow at
                // 16, the result is 15. If even the minimum overflows, the minimum is still used.
                for (int i = minTextSize; i <= maxTextSize; i++)
                {
                    if (DrawingHelper.StringSize(caption, i).Width > maxWidth) break;
                    minTextSize = i;
                }

                daySelector.TextSize = minTextSize;
                
                // Event handling for tapping on days or choosing days.
                daySelector.SelectedValueChanged += (a, b) => this.DayHeaderTapped((SchedulerControlDay)daySelector.SelectedValue);

                // Add buttons for each day of the week.
                foreach (var day in _currentDays)
                {
                    // Each button carries its SchedulerControlDay as its value, so tapping a day
                    // switches to Day mode on that date through DayHeaderTapped.
                    var header = GetDayOfWeekHeader(day);
                    daySelector.AddButton(header, null, day);
                }
                
                _topToolbar.TitleView = daySelector;
            }
        }

        private void UpdateVisibleRange()
        {
            if (_viewMode == SchedulerViewMode.Day)
            {
                this.VisibleRangeStart = DateTimeHelper.StartOfDay(_currentDate);
                this.VisibleRangeEnd = DateTimeHelper.EndOfDay(_currentDate);
            }
            else
            {
                // Any mode other than Day is treated as a week, with bounds taken from
                // DateTimeHelper's first and last day of the week.
                this.VisibleRangeStart = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfWeek(_currentDate));
                this.VisibleRangeEnd = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfWeek(_currentDate));
            }
        }
        
        private void UpdateDateSlider()
        {
            // Null on phones.
            if (_dateSlider == null) return;
            _dateSlider.Date = _currentDate;
            _dateSlider.ViewMode = _viewMode;
        }

        #endregion
        #region Event Handling

        private string GetDayOfWeekHeader(SchedulerControlDay day)
        {
            return DateTimeHelper.GetShortDayOfMonth(day.Date);
        }

        private void DayHeaderTapped(SchedulerControlDay day)
        {
            this.ViewMode = SchedulerViewMode.Day;
            this.CurrentDate = day.Date;
        }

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
            this.MoveToToday();
        }

        /// <summary>
        /// The slider's date goes through CurrentDate, so it is normalized to midnight and the
        /// range is recomputed.
        /// </summary>
        private void OnHandleDateSliderDateChanged(object sender, EventArgs e)
        {
            this.CurrentDate = _dateSlider.Date;
        }

        /// <summary>
        /// Shifts CurrentDate rather than the range itself, and the CurrentDate setter then
        /// recomputes the range. In week mode, any day of the week moves by 7 days to the same
        /// weekday of the adjacent week.
        /// </summary>
        private void MoveVisibleRangeStart(bool forward)
        {
            var moveDays = GetDaysForMode();
            if (!forward) moveDays = -moveDays;
            this.CurrentDate = _currentDate.AddDays(moveDays);
        }

        /// <summary>
        /// Day mode counts 1 and every other mode 7. This also sets how many day columns are built
        /// and how far the previous and next blocks reach.
        /// </summary>
        private int GetDaysForMode()
        {
            return ViewMode == SchedulerViewMode.Day ? 1 : 7;
        }
        
        /// <summary>
        /// Any change to the source, of any kind, rebuilds the whole layout.
        /// </summary>
        private void AppointmentsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Update();
        }

        private void Update()
        {
            // Nothing is built until the control is attached.
            if (this.Parent == null) return;
            // The canvas comes first because the top toolbar reads the rebuilt _currentDays and
            // their widths.
            this.UpdateCanvas();
            this.UpdateTopToolbarButtons();
            this.UpdateDateSlider();
        }
        
        private void UpdateCanvas()
        {
            // The order matters: days need the row list for their height and slot indices, and the
            // appointment layout needs both, plus the row bounds for y positions.
            this.UpdateTimeSlots();
            this.UpdateDays();
            this.UpdateAppointments();
            _canvas.Update();
        }

        #endregion
        #region Time Slots

        private void UpdateTimeSlots()
        {
            // Before the first layout pass the width is 0, and the old rows are kept.
            if (this.Width == 0) return;
            if (_dayEnd < _dayStart) throw new Exception("DayEnd cannot be before DayStart");
            _timeSlots.Clear();
            
            var topMargin = _verticalMargin;
            var bottomMargin = _verticalMargin;

            var dayRange = _dayEnd - _dayStart;
            // For 6:00 to 18:00 with 30-minute slots, 12 hours over 0.5 gives 24 rows; Ceiling
            // counts a partial last slot as a whole row.
            var totalSlots = (int)Math.Ceiling(dayRange.TotalHours / _timeSlotDuration.TotalHours);
            // Rows share the canvas height minus both margins but never shrink below the minimum
            // row height. With 24 rows and 960 px to share, each row is 40 px unless the minimum
            // is larger. Math.Max(1, ...) avoids dividing by zero when the range is empty.
            var slotHeight = Math.Max(_slotMinHeight, (_canvas.Height - topMargin - bottomMargin) / Math.Max(1, totalSlots));

            var slotWidth = GetTimeSlotWidth();
            var height = this.Height;

            var x = _horizontalMargin;
            var y = topMargin;

            var time = _dayStart;

            // Fix up rounding issues if the slot duration doesn't cleanly fit into the day duration.
            var diff = time.Ticks % _timeSlotDuration.Ticks;
            // With a DayStart of 6:15 and 30-minute slots, 15 minutes are left over a multiple, so
            // the first row moves forward to 6:30 and every row starts on a multiple of the slot
            // duration.
            if (diff != 0)
            {
                time = time.Add(TimeSpan.FromTicks(_timeSlotDuration.Ticks - diff));
            }

            // Only a row's start must be before DayEnd, so the last row may run past it: 6:00 to
            // 18:15 ends with an 18:00 to 18:30 row.
            while (time < _dayEnd)
            {
                var ts = new SchedulerControlTimeSlot();
                ts.StartTime = time;
                ts.EndTime = time + _timeSlotDuration;
                // Uses floating-point hour remainders. With a 60-minute major duration, 7:00 gives
                // 7 % 1 = 0 and is major; 7:30 gives 0.5 and is then tested against the minor
                // duration.
                ts.IsMajorSlot = time.TotalHours % _majorTimeSlotDuration.TotalHours == 0;
                ts.IsMinorSlot = !ts.IsMajorSlot && time.TotalHours % _minorTimeSlotDuration.TotalHours == 0;
                ts.Bounds = new RectangleF(x, y, slotWidth, slotHeight);

                if (ts.IsMajorSlot)
                {
                    // The formatter takes a DateTime, so the row's start time is added to today's
                    // date first.
                    var slotTime = DateTimeHelper.GetToday().Add(ts.StartTime);
                    ts.Caption = DateTimeHelper.FormatSchedulerHourLabel(slotTime);
                }

                _timeSlots.Add(ts);

                time = time + _timeSlotDuration;
                y += slotHeight;
            }

            // The scrollable content is the rows plus the bottom margin, and never shorter than
            // the control itself.
            y += _verticalMargin;
            if (y < height) y = height;
            
            _canvas.ContentSize = new System.Drawing.Size(this.Width, y);
        }

        #endregion
        #region Days and Appointments

        /// <summary>
        /// The width inside the left and right margins.
        /// </summary>
        private int GetTimeSlotWidth()
        {
            return this.Width - _horizontalMargin - _horizontalMargin;
        }

        private int GetDayWidth()
        {
            // Integer division: 960 px over 7 days gives 137 px columns and leaves 1 px unused at
            // the right.
            return GetTimeSlotWidth() / GetDaysForMode();
        }

        // Rebuilds the control-specific day collections containing all appointments, for the previous, current and next ranges.
        private void UpdateDays()
        {
            // The lists are cleared before the guards, so the canvas shows nothing while the width
            // is 0 or there is no source.
            // Get all the currently highlighted appointments.
            var highlightedAppointments = _prevDays.Union(_currentDays).Union(_nextDays)
                .SelectMany(d => d.Appointments.Where(a => a.IsHighlighted).Select(a => a.Source))
                .ToList();
            // Cleared in place so the lists stay shared with the canvas.
            _prevDays.Clear();
            _currentDays.Clear();
            _nextDays.Clear();

            if (this.Width == 0) return;
            if (_appointmentsSource == null) return;

            // Find all the appointments. The sort order decides the order of day.Appointments,
            // which decides column assignment: earlier appointments take the leftmost free columns.
            var appointments = AppointmentHelper.SortAppointmentItems(_appointmentsSource).Cast<IAppointment>().Where(a => a.EndTime > a.StartTime).ToList();

            // Add the empty new appointment so that we can support drag-to-create.
            if (_newAppointment != null)
            {
                // Added after sorting, so it comes last in each day's list and is placed after the
                // real appointments.
                appointments.Add(_newAppointment);
                // Marked highlighted for as long as it stays in the list.
                highlightedAppointments.Add(_newAppointment);
            }
            
            // Get the start of the previous block.
            var rangeStart = _visibleRangeStart.AddDays(-GetDaysForMode());
            // In Day mode the previous block is the day before, and in week mode the whole
            // previous week. The current block starts at VisibleRangeStart and the next block
            // follows it, so the canvas holds three adjacent ranges.
            UpdateDays(_prevDays, rangeStart, appointments, highlightedAppointments);

            // Get the start of the currently visibile block.
            rangeStart = rangeStart.AddDays(GetDaysForMode());
            UpdateDays(_currentDays, rangeStart, appointments, highlightedAppointments);

            // Get the start of the next block.
            rangeStart = rangeStart.AddDays(GetDaysForMode());
            UpdateDays(_nextDays, rangeStart, appointments, highlightedAppointments);
        }

        /// <summary>
        /// Appends one day per column for the block starting at rangeStart. Each day gets a wrapper
        /// for every appointment that overlaps its DayStart to DayEnd window, so a multi-day
        /// appointment gets a separate wrapper on each day it touches.
        /// </summary>
        private void UpdateDays(List<SchedulerControlDay> days, DateTime rangeStart, List<IAppointment> appointments, List<IAppointment> highlightedAppointments)
        {
            var dayWidth = GetDayWidth();
            // Every day is as tall as all the rows stacked together.
            var dayHeight = _timeSlots.Sum(ts => ts.Bounds.Height);
            var y = _verticalMargin;

            // Loop through each day and assemble the control-specific appointment wrapper.
            for (int i = 0; i < GetDaysForMode(); i++)
            {
                var date = rangeStart.AddDays(i);
                var onDayStart = date.Add(_dayStart);
                var onDayEnd = date.Add(_dayEnd);
                // Columns sit side by side from the left margin; the previous and next blocks use
                // the same x positions as the current one.
                var x = _horizontalMargin + (i * dayWidth);

                // Initialize the day.
                var day = new SchedulerControlDay();
                day.Date = date;
                day.Bounds = new RectangleF(x, y, dayWidth, dayHeight);
                days.Add(day);

                // Initialize each appointment.
                foreach (var appointment in appointments)
                {
                    // Check for an overlap and skip if they don't overlap.
                    if (appointment.EndTime <= onDayStart || appointment.StartTime >= onDayEnd) continue;

                    // Initialize the control-specific appointment.
                    var schedulerAppointment = new SchedulerControlAppointment(this.Context, appointment);
                    // Matched against the sources collected before the lists were cleared, which
                    // is how highlights persist across rebuilds.
                    schedulerAppointment.IsHighlighted = highlightedAppointments.Contains(appointment);

                    // Add this appointment to the day.
                    day.Appointments.Add(schedulerAppointment);

                    // Determine which time slots the appointment will occupy.
                    var tsi = 0;
                    // Sentinel values, so the first intersecting row sets both indices through Min
                    // and Max; an appointment that meets no row keeps them.
                    schedulerAppointment.StartTimeSlotIndex = int.MaxValue;
                    schedulerAppointment.EndTimeSlotIndex = int.MinValue;
                    foreach (var ts in _timeSlots)
                    {
                        // Find the end for this current time slot.
                        var slotStart = date.Add(ts.StartTime);
                        var slotEnd = date.Add(ts.EndTime);

                        // With rows from 6:00 in 30-minute steps, an appointment that intersects
                        // only the 9:00 and 9:30 rows gets indices 6 and 7.
                        if (schedulerAppointment.IntersectsWith(slotStart, slotEnd))
                        {
                            // This time slot intersects with the appointment, so hold onto its slot index for the moment.
                            schedulerAppointment.StartTimeSlotIndex = Math.Min(schedulerAppointment.StartTimeSlotIndex, tsi);
                            schedulerAppointment.EndTimeSlotIndex = Math.Max(schedulerAppointment.EndTimeSlotIndex, tsi);
                        }

                        tsi++;
                    }
                }
            }
        }

        private void UpdateAppointments()
        {
            // Now we need to arrange each overlapping appointment.
            var allDays = _prevDays.Union(_currentDays).Union(_nextDays);
            // Each day is laid out on its own, using only the wrappers UpdateDays put in it.
            foreach (var day in allDays)
            {
                if (day.Appointments.Count == 0) continue;

                var appointmentGroups = new List<List<SchedulerControlAppointment>>();
                // A working copy, so grouping can remove items without touching day.Appointments.
                var ungroupedAppointments = day.Appointments.ToList();

                #region Part 1 - Identify blocks

                while (ungroupedAppointments.Count > 0)
                {
                    // Add a new group.
                    var newGroup = new List<SchedulerControlAppointment>();
                    appointmentGroups.Add(newGroup);

                    // Add the starting appointment to the group and keep building the group until we have the complete block.
                    var startingAppointment = ungroupedAppointments[0];
                    // The group holds every appointment linked to the starting one through a chain
                    // of overlaps on this day.
                    CollectIntersectingGroup(day, startingAppointment, ungroupedAppointments, newGroup);

                    // Remove these items from the list.
                    foreach (var item in newGroup)
                    {
                        // The group always contains the starting appointment, so each pass shrinks
                        // the list and the loop ends.
                        ungroupedAppointments.Remove(item);
                    }
                }
                #endregion

                #region Part 2
                foreach (var group in appointmentGroups)
                {
                    #region Part 3 - Identify the min/max time slot indices for this group of appointment

                    int minTimeSlotIndex;
                    int maxTimeSlotIndex;
                    // Slot indices are rebased to this range, so the matrix has one row for each
                    // row the group spans.
                    GetGroupTimeSlotsStartAndEnd(group, out minTimeSlotIndex, out maxTimeSlotIndex);

                    #endregion
                    #region Part 4 - Arrange appointments in columns

                    // Create a matrix representing the time slots and the columns.
                    var appointmentMatrix = new AppointmentMatrix(maxTimeSlotIndex - minTimeSlotIndex + 1);

                    // Now arrange the group into a matrix.
                    foreach (var appointment in group)
                    {
                        // Now we need to plot this appointment in the next available column for the width of the appointment.
                        var columnIndex = 0;

                        // Reposition each index to start at 0.
                        var startIndex = appointment.StartTimeSlotIndex - minTimeSlotIndex;
                        // The last row the appointment covers, counting TimeSlotCount rows from
                        // its start.
                        var endIndex = startIndex + appointment.TimeSlotCount - 1;
                        var appointmentAdded = false;

                        // First fit: tries columns from the left and takes the first one where all
                        // its rows are empty, adding a column when it runs past the last one. A
                        // new column is empty, so the loop always ends.
                        while (!appointmentAdded)
                        {
                            appointmentAdded = true;

                            // Have we added too many columns?
                            if (appointmentMatrix.ColumnCount < columnIndex + 1)
                            {
                                appointmentMatrix.AddColumn();
                            }

                            // Check if this column is available to insert this appointment.
                            for (int i = startIndex; i <= endIndex; i++)
                            {
                                // Is there already an appointment in this slot?
                                if (appointmentMatrix[columnIndex, i] != 0)
                                {
                                    appointmentAdded = false;
                                    break;
                                }
                            }

                            // If the appointment wasn't added successfully, move to the next column.
                            if (!appointmentAdded)
                            {
                                columnIndex++;
                            }
                        }

                        // Plot the height of the appointment in the identified column.
                        for (int i = startIndex; i <= endIndex; i++)
                        {
                            // Cells hold the group position plus one, which leaves 0 to mean an
                            // empty cell.
                            var appval = group.IndexOf(appointment) + 1;
                            appointmentMatrix[columnIndex, i] = appval;
                        }
                    }
                    #endregion
                    #region Part 5 - Fill the gaps

                    // Widens each appointment to the right into columns that are empty over all
                    // its rows. Example: A covers rows 0 to 3 in column 0, B rows 0 to 1 in column
                    // 1, C rows 1 to 2 in column 2, and D row 3 in column 1. Column 2 is empty at
                    // row 3, so D spans columns 1 and 2, while B stays narrow because C holds
                    // column 2 at row 1.
                    foreach (var appointment in group)
                    {
                        // We need to find the column and slot indices of this appointment in the matrix.
                        var columnSpan = 0;
                        var appointmentNumber = group.IndexOf(appointment) + 1;

                        // Find the appointment in the matrix.
                        int appointmentColumnIndex;
                        int appointmentTimeSlotIndex;
                        // FindInMatrix returns the appointment's top row and leftmost column,
                        // since rows are scanned top-down and widening only goes to the right.
                        FindInMatrix(appointmentMatrix, appointmentNumber, out appointmentColumnIndex, out appointmentTimeSlotIndex);

                        var found = appointmentColumnIndex >= 0 && appointmentTimeSlotIndex >= 0;
                        while (found)
                        {
                            // Each pass tests the column just past the current span.
                            var nextColumnIndex = appointmentColumnIndex + columnSpan + 1;
                            var nextTimeSlotIndex = appointmentTimeSlotIndex;

                            // Check if the width of this could be increased
                            for (int i = nextTimeSlotIndex; i < nextTimeSlotIndex + appointment.TimeSlotCount; i++)
                            {
                                // Stops at the right edge or at any occupied cell, so an
                                // appointment widens only across columns that are free for its
                                // full height.
                                if (appointmentMatrix.ColumnCount <= nextColumnIndex || appointmentMatrix[nextColumnIndex, i] != 0)
                                {
                                    found = false;
                                    break;
                                }
                            }

                            if (found)
                            {
                                // This is an empty spot. Add the number to the column.
                                for (int i = nextTimeSlotIndex; i < nextTimeSlotIndex + appointment.TimeSlotCount; i++)
                                {
                                    appointmentMatrix[nextColumnIndex, i] = appointmentNumber;
                                }

                                columnSpan++;
                            }

                        }
                    }
                    #endregion

                    #region Part 6 - Position the appointments on the page

                    foreach (var appointment in group)
                    {
                        // We need to find the column and slot indices of this appointment in the matrix.
                        var columnSpan = 1;
                        var appointmentNumber = group.IndexOf(appointment) + 1;

                        // Find the appointment in the matrix.
                        int appointmentColumnIndex;
                        int appointmentTimeSlotIndex;
                        FindInMatrix(appointmentMatrix, appointmentNumber, out appointmentColumnIndex, out appointmentTimeSlotIndex);

                        // Go to the next column until we reach the end of the matrix or run into a non-matching cell.
                        if (appointmentColumnIndex >= 0 && appointmentTimeSlotIndex >= 0)
                        {
                            // Counts the span along the appointment's top row, which Part 5 filled
                            // for every widened column.
                            for (int i = appointmentColumnIndex + 1; i < appointmentMatrix.ColumnCount; i++)
                            {
                                // If we find an element that doesn't match the appointment then stop.
                                if (appointmentMatrix[i, appointmentTimeSlotIndex] != appointmentNumber)
                                {
                                    break;
                                }

                                columnSpan++;
                            }
                        }

                        // Use the matrix to figure out where on the page the appointment should be.
                        var columnWidth = (float)day.Bounds.Width / appointmentMatrix.ColumnCount;
                        // Columns split the day width evenly as floats: a 137 px day with 3
                        // columns gives 45.67 px each, so D from the example above runs from 45.67
                        // to 137.
                        var viewStart = day.Bounds.Left + (appointmentColumnIndex * columnWidth);
                        var viewEnd = viewStart + (columnWidth * columnSpan);

                        // Times come from GetStartTimeForDate and GetEndTimeForDate for this day's
                        // date, and only their time of day is used to find y.
                        var yStart = CalculateYPosForTime(appointment.GetStartTimeForDate(day.Date).TimeOfDay);
                        var yEnd = CalculateYPosForTime(appointment.GetEndTimeForDate(day.Date).TimeOfDay);

                        appointment.Bounds = RectangleF.FromLTRB(viewStart, yStart, viewEnd, yEnd);
                    }
                    #endregion
                }
                #endregion
            }
        }

        /// <summary>
        /// Depth-first gathering: each newly found overlap is added and then searched from in turn.
        /// The items list itself is never changed here, so the foreach stays valid while the
        /// recursion adds to grouped.
        /// </summary>
        private void CollectIntersectingGroup(SchedulerControlDay day, SchedulerControlAppointment appointment, List<SchedulerControlAppointment> items, List<SchedulerControlAppointment> grouped)
        {
            if (!grouped.Contains(appointment))
            {
                grouped.Add(appointment);
            }

            foreach (var item in items)
            {
                // Overlap is tested with IntersectsWith against the other appointment's times for
                // this day.
                if (!grouped.Contains(item) && appointment.IntersectsWith(item.GetStartTimeForDate(day.Date), item.GetEndTimeForDate(day.Date)))
                {
                    grouped.Add(item);
                    CollectIntersectingGroup(day, item, items, grouped);
                }
            }
        }

        /// <summary>
        /// Finds the smallest start index and the largest end index; every group has at least one
        /// member, so Min and Max always have values.
        /// </summary>
        private void GetGroupTimeSlotsStartAndEnd(List<SchedulerControlAppointment> appointmentGroup, out int startTimeSlotIndex, out int endTimeSlotIndex)
        {
            // Find the smallest start time and highest end time in this group.
            startTimeSlotIndex = appointmentGroup.Select(a => a.StartTimeSlotIndex).Min();
            endTimeSlotIndex = appointmentGroup.Select(a => a.EndTimeSlotIndex).Max();
        }

        /// <summary>
        /// Scans row by row, left to right within each row, and returns the first matching cell;
        /// both outputs are -1 when the number is absent.
        /// </summary>
        private void FindInMatrix(AppointmentMatrix matrix, int number, out int columnIndex, out int timeSlotIndex)
        {
            for (int y = 0; y < matrix.TimeSlotCount; y++)
            {
                for (int x = 0; x < matrix.ColumnCount; x++)
                {
                    if (matrix[x, y] == number)
                    {
                        columnIndex = x;
                        timeSlotIndex = y;
                        return;
                    }
                }
            }

            columnIndex = timeSlotIndex = -1;
        }

        /// <summary>
        /// Maps a time of day to a y coordinate. Times at or before DayStart pin to the top of the
        /// first row, and times at or after DayEnd to the bottom of the last row.
        /// </summary>
        private float CalculateYPosForTime(TimeSpan time)
        {
            // Return the start
            if (time <= _dayStart) return _timeSlots[0].Bounds.Top;

            // Return the end
            if (time >= _dayEnd) return _timeSlots[_timeSlots.Count - 1].Bounds.Bottom;

            // Identify the slot and proportion that this time falls within.
            var timeSlot = _timeSlots.FirstOrDefault(ts => ts.EndTime > time);
            // Linear within the row: a row from 9:00 to 9:30 with top 300 and height 40 puts 9:10
            // at 300 + 40 × 1/3 = 313.3.
            var slotRange = timeSlot.EndTime - timeSlot.StartTime;
            var slotTimeAdjusted = time - timeSlot.StartTime;
            var prop = Convert.ToSingle(slotTimeAdjusted.TotalHours / slotRange.TotalHours);
            var slotSizeAdjust = timeSlot.Bounds.Height * prop;
            return timeSlot.Bounds.Top + slotSizeAdjust;
        }

        #endregion
        #region Raising Events

        private void DoAppointmentSelected(IAppointment appointment)
        {
            this.RaiseAppointmentSelected(new AppointmentEventArgs(appointment));
        }

        private void RaiseAppointmentSelected(AppointmentEventArgs e)
        {
            if (this.AppointmentSelected != null)
            {
                this.AppointmentSelected(this, e);
            }
        }

        private void DoAppointmentDragDropEnded(IAppointment appointment)
        {
            this.RaiseAppointmentDragDropEnded(new AppointmentEventArgs(appointment));
            // Runs after the handlers, so the layout reflects whatever they changed in the source.
            this.UpdateCanvas(); // Update canvas in case the user cancelled drag and drop.
        }

        private void RaiseAppointmentDragDropEnded(AppointmentEventArgs e)
        {
            if (this.AppointmentDragDropEnded != null)
            {
                this.AppointmentDragDropEnded(this, e);
            }
        }

        private void DoAddNewAppointment(IAppointment appointment)
        {
            this.RaiseAddNewAppointmentRequested(new AppointmentEventArgs(appointment));
        }

        /// <summary>
        /// If no handler is subscribed, the request is dropped and nothing is drawn.
        /// </summary>
        private void RaiseAddNewAppointmentRequested(AppointmentEventArgs e)
        {
            if (this.AddNewAppointmentRequested != null)
            {
                // Temporarily store the new appointment and add it.
                _newAppointment = e.Appointment;
                // Redraws with the placeholder included and highlighted.
                this.UpdateCanvas();

                // After 700 ms the placeholder is dropped and the request is raised with the same
                // arguments; the next rebuild no longer includes it.
                DelayedTask.StartNew(task =>
                    {
                        _newAppointment = null;
                        this.AddNewAppointmentRequested(this, e);
                    },
                    TimeSpan.FromMilliseconds(700),
                    true,
                    null);
            }
        }

        /// <summary>
        /// Returns true to let the canvas go on with the edit. Non-editable appointments are
        /// refused without raising the event; a handler can refuse by setting IsCancelled, and with
        /// no handler the edit goes ahead.
        /// </summary>
        private bool DoEditAppointmentRequested(IAppointment appointment)
        {
            var editEventArgs = new AppointmentCancelEventArgs(appointment);

            if (appointment.IsEditable)
            {
                this.RaiseEditAppointmentRequested(editEventArgs);
            }
            else
            {
                editEventArgs.IsCancelled = true;
            }

            return !editEventArgs.IsCancelled;
        }

        private void RaiseEditAppointmentRequested(AppointmentCancelEventArgs e)
        {
            if (this.EditAppointmentRequested != null)
            {
                this.EditAppointmentRequested(this, e);
            }
        }

        /// <summary>
        /// Moves the range forward by one day or one week.
        /// </summary>
        private void DoSwipeBack()
        {
            this.MoveVisibleRangeStart(true);
        }

        /// <summary>
        /// Moves the range back by one day or one week.
        /// </summary>
        private void DoSwipeForward()
        {
            this.MoveVisibleRangeStart(false);
        }

        /// <summary>
        /// CallerMemberName fills in the name of the calling property.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
