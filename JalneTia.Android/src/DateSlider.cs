/*
 * Draws a horizontal date strip and lets the user pick a day, a week or an adjacent month by
 * touching it. The strip holds a previous-month cell, a current-month label, one cell per day or
 * per Monday–Sunday week of the shown month, and a next-month cell. UpdateSliderItems rebuilds the
 * item list and each item's pixel bounds from Date, ViewMode and the view size, then
 * UpdateSelectedDate highlights the item that covers Date. OnDraw paints the frame, highlights,
 * captions and separators from that list. Touch down and move only move the highlight; touch up or
 * cancel turns the highlighted item into a new Date and raises DateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Drawing;
using Math = System.Math;

namespace JalneTia
{
    public class DateSlider : ViewBase
    {
        /// <summary>
        /// One cell of the strip. Bounds is in view pixels and is used both for drawing and for hit
        /// testing. StartDate and EndDate form an inclusive range, and they are equal for a
        /// single-day cell. Setting IsSelectable to false keeps a cell from being touched or
        /// matched by UpdateSelectedDate.
        /// </summary>
        class SliderItem
        {
            public string Caption { get; set; }
            public string PopoverCaption { get; set; }
            public RectangleF Bounds { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public bool IsSelected { get; set; }
            public bool IsSelectable { get; set; }
        }

        /// <summary>
        /// A month cell. MonthItemType decides whether OnDraw adds a separator line and on which
        /// side it goes.
        /// </summary>
        class SliderMonthItem : SliderItem
        {
            public SliderMonthItemType MonthItemType { get; set; }
        }

        enum SliderMonthItemType
        {
            PreviousMonth, CurrentMonth, NextMonth
        }

        /// <summary>
        /// Rebuilt in left-to-right order: previous month, current month, the day or week cells,
        /// then next month. The x positions only grow, so bounds never overlap and a touch matches
        /// at most one cell.
        /// </summary>
        List<SliderItem> _items = new List<SliderItem>();
        /// <summary>
        /// Pixel width of each of the three month cells. _paddingWidth is the inset before the
        /// first cell. Both come from resources in Initialize and have no setter.
        /// </summary>
        float _monthWidth;
        float _paddingWidth;
        DateTime _date = AppContext.Current.GetToday();

        ToolBarContentViewModel _popoverViewModel;
        ToolBarContentView _popoverView;
        TextView _popoverTextView;

        SchedulerViewMode _viewMode;
        int _textSize;
        Android.Graphics.Color _textColor;
        Android.Graphics.Color _selectedTextColor;
        Android.Graphics.Color _todayTextColor;
        Android.Graphics.Color _backgroundColor;
        Android.Graphics.Color _selectedBackground;
        Android.Graphics.Color _todayBackground;
        int _borderWidth;
        int _selectedBorderWidth;
        Android.Graphics.Color _borderColor;
        Android.Graphics.Color _selectedBorderColor;
        int _cornerRadius;
        int _selectedCornerRadius;

        /// <summary>
        /// Setting Date from code raises PropertyChanged but not DateChanged; only a touch release
        /// raises that. A new day in the same month only moves the highlight, while a new month
        /// rebuilds every cell.
        /// </summary>
        public DateTime Date
        {
            get => _date;
            set
            {
                if (_date == value)
                {
                    return;
                }
                var previousDate = _date;
                _date = value;
                RaisePropertyChanged();

                // The year is compared too. Moving from January of one year to January of the next
                // needs new cells even though the month number is the same.
                if (previousDate.Year != value.Year || previousDate.Month != value.Month)
                {
                    UpdateSliderItems();
                }
                else
                {
                    UpdateSelectedDate();
                }
            }
        }
        /// <summary>
        /// Switching between Day and Week changes how many cells there are and how wide they are,
        /// so the whole list is rebuilt rather than just redrawn.
        /// </summary>
        public SchedulerViewMode ViewMode
        {
            get => _viewMode;
            set
            {
                if (_viewMode == value)
                {
                    return;
                }
                _viewMode = value;
                RaisePropertyChanged();
                UpdateSliderItems();
            }
        }
        /// <summary>
        /// This and the other style properties below only store the value and redraw. OnDraw reads
        /// the fields again on every pass, so no cell rebuild is needed.
        /// </summary>
        public int TextSize
        {
            get => _textSize;
            set
            {
                if (_textSize == value)
                {
                    return;
                }
                _textSize = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public Android.Graphics.Color TextColor
        {
            get => _textColor;
            set
            {
                if (_textColor == value)
                {
                    return;
                }
                _textColor = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public Android.Graphics.Color SelectedTextColor
        {
            get => _selectedTextColor;
            set
            {
                if (_selectedTextColor == value)
                {
                    return;
                }
                _selectedTextColor = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }

        public Android.Graphics.Color TodayTextColor
        {
            get => _todayTextColor;
            set
            {
                if (_todayTextColor == value)
                {
                    return;
                }
                _todayTextColor = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }

        public Android.Graphics.Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                if (_backgroundColor == value)
                {
                    return;
                }
                _backgroundColor = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public Android.Graphics.Color SelectedBackground
        {
            get => _selectedBackground;
            set
            {
                if (_selectedBackground == value)
                {
                    return;
                }
                _selectedBackground = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public Android.Graphics.Color TodayBackground
        {
            get => _todayBackground;
            set
            {
                if (_todayBackground == value)
                {
                    return;
                }
                _todayBackground = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public int BorderWidth
        {
            get => _borderWidth;
            set
            {
                if (_borderWidth == value)
                {
                    return;
                }
                _borderWidth = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public int SelectedBorderWidth
        {
            get => _selectedBorderWidth;
            set
            {
                if (_selectedBorderWidth == value)
                {
                    return;
                }
                _selectedBorderWidth = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public Android.Graphics.Color BorderColor
        {
            get => _borderColor;
            set
            {
                if (_borderColor == value)
                {
                    return;
                }
                _borderColor = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public Android.Graphics.Color SelectedBorderColor
        {
            get => _selectedBorderColor;
            set
            {
                if (_selectedBorderColor == value)
                {
                    return;
                }
                _selectedBorderColor = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public int CornerRadius
        {
            get => _cornerRadius;
            set
            {
                if (_cornerRadius == value)
                {
                    return;
                }
                _cornerRadius = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }
        public int SelectedCornerRadius
        {
            get => _selectedCornerRadius;
            set
            {
                if (_selectedCornerRadius == value)
                {
                    return;
                }
                _selectedCornerRadius = value;
                RaisePropertyChanged();
                Invalidate();
            }
        }

        /// <summary>
        /// Raised only from HandleTouchUp: always after a month cell is released, and after a day
        /// or week cell only if it yields a date different from the current one.
        /// </summary>
        public event EventHandler DateChanged;

        public DateSlider(Context context) : base(context)
        {
            Initialize();
        }

        public DateSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected DateSlider(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public DateSlider(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Called by every constructor, including the JNI one, so the fields are set however the
        /// view is created. Dimension resources are read as whole pixels. Colors start from
        /// ColorHelper values and can be overridden through the properties. A popover view model is
        /// created, and a new TextView is set as its content.
        /// </summary>
        void Initialize()
        {
            _textSize = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderTextSize);
            _borderWidth = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderBorderWidth);
            _selectedBorderWidth = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderSelectedBorderWidth);
            _cornerRadius = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderCornerRadius);
            _selectedCornerRadius = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderSelectedCornerRadius);
            _monthWidth = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderMonthWidth);
            _paddingWidth = Resources.GetDimensionPixelSize(Resource.Dimension.DateSliderPaddingWidth);
            _backgroundColor = ColorHelper.Paper;
            _selectedBackground = ColorHelper.DuctTape;
            _todayBackground = ColorHelper.Blueprint;
            _textColor = ColorHelper.DuctTape;
            _selectedTextColor = ColorHelper.TextColorOnDark;
            _todayTextColor = ColorHelper.LightTextColor;
            _borderColor = ColorHelper.Concrete;
            _selectedBorderColor = ColorHelper.DuctTape;

            _popoverViewModel = new ToolBarContentViewModel();
            _popoverView = (ToolBarContentView)_popoverViewModel.View;
            _popoverTextView = new TextView(Context);
            _popoverView.SetContentView(_popoverTextView);
        }

        /// <summary>
        /// Creates all paints again on each pass from the current fields, then draws the rounded
        /// frame, per-cell highlights, captions and month separators in list order.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            var rect = new RectangleF(0, 0, Width, Height);

            var background = _backgroundColor;
            var fillPaint = GraphicsHelper.CreateFillPaint(background);

            var borderColor = _borderColor;
            var borderPaint = GraphicsHelper.CreateStrokePaint(borderColor, _borderWidth);

            var textColor = _textColor;
            var textPaint = GraphicsHelper.CreateTextPaint(textColor, _textSize);

            var todayTextColor = _todayTextColor;
            var todayTextPaint = GraphicsHelper.CreateTextPaint(todayTextColor, _textSize);

            var selectedBackground = _selectedBackground;
            var selectedFillPaint = GraphicsHelper.CreateFillPaint(selectedBackground);

            var selectedBorderColor = _selectedBorderColor;
            var selectedBorderPaint = GraphicsHelper.CreateStrokePaint(selectedBorderColor, _borderWidth);

            var selectedTextColor = _selectedTextColor;
            var selectedTextPaint = GraphicsHelper.CreateTextPaint(selectedTextColor, _textSize);

            if (fillPaint != null)
            {
                canvas.DrawRoundRect(DrawingHelper.ToRectF(rect), _cornerRadius, _cornerRadius, fillPaint);
            }
            if (borderPaint != null)
            {
                canvas.DrawRoundRect(DrawingHelper.ToRectF(rect), _cornerRadius, _cornerRadius, borderPaint);
            }

            var today = AppContext.Current.GetToday();
            foreach (var day in _items)
            {
                var textPaintToUse = textPaint;
                // Today counts only when a cell's whole range is exactly today. In week mode no
                // week or month cell qualifies; in day mode only today's day cell does.
                bool isToday = day.StartDate == today && day.EndDate == today;
                // Today wins over selection: a cell that is both gets the today fill and text
                // paint and no selected border.
                bool isShowAsSelected = day.IsSelected || isToday;
                if (isShowAsSelected)
                {
                    // Insets the highlight so it stays inside the frame: the top moves down 1px,
                    // and the width and height shrink by 2. For example, bounds (100, 0, 40, 30)
                    // become (100, 1, 38, 28).
                    var dayRect = new RectangleF(day.Bounds.Left, day.Bounds.Top + 1.0f, day.Bounds.Width - 2f, day.Bounds.Height - 2f);
                    if (isToday)
                    {
                        canvas.DrawRect(DrawingHelper.ToRectF(dayRect), GraphicsHelper.CreateFillPaint(_todayBackground));
                        textPaintToUse = todayTextPaint;
                    }
                    else
                    {
                        if (selectedFillPaint != null)
                        {
                            canvas.DrawRect(DrawingHelper.ToRectF(dayRect), selectedFillPaint);
                        }
                        if (selectedTextPaint != null)
                        {
                            textPaintToUse = selectedTextPaint;
                        }
                        if (selectedBorderPaint != null)
                        {
                            canvas.DrawRoundRect(DrawingHelper.ToRectF(dayRect), _selectedCornerRadius, _selectedCornerRadius, selectedBorderPaint);
                        }
                    }
                }
                // Every cell draws its caption, the current-month label included. Only the paint
                // depends on the highlight state.
                DrawCenteredText(canvas, day.Caption, day.Bounds, textPaintToUse);

                // Month cells next to the day cells get a vertical separator on the side facing
                // them: the right edge for the previous month and the left edge for the next
                // month. The current-month cell gets none.
                var monthDay = day as SliderMonthItem;
                if (monthDay != null && monthDay.MonthItemType != SliderMonthItemType.CurrentMonth)
                {
                    if (monthDay.MonthItemType == SliderMonthItemType.PreviousMonth)
                    {
                        canvas.DrawLine(day.Bounds.Right, day.Bounds.Top, day.Bounds.Right, day.Bounds.Bottom, borderPaint);
                    }
                    else
                    {
                        canvas.DrawLine(day.Bounds.Left, day.Bounds.Top, day.Bounds.Left, day.Bounds.Bottom, borderPaint);
                    }
                }
            }
        }

        /// <summary>
        /// All bounds come from Width and Height, so the cells must be rebuilt on every size
        /// change. This is also the first time real sizes are known after layout.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateSliderItems();
        }

        /// <summary>
        /// Down and Move share HandleTouchDown so dragging along the strip moves the highlight
        /// live. Up and Cancel both commit the highlighted cell. Returning true claims the gesture,
        /// so the later events of the same gesture keep arriving here.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                HandleTouchDown(e);
                return true;
            }
            else if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
                HandleTouchUp(e);
                return true;
            }
            else if (e.Action == MotionEventActions.Move)
            {
                HandleTouchDown(e);
                return true;
            }
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Centers the text horizontally by its measured width. The Y value passed to DrawText is a
        /// baseline: half the text size below the vertical center, raised by 2 dips. For example, a
        /// height of 40, a text size of 20 and an offset of 3px give dy = 20 - 10 + 20 - 3 = 27.
        /// </summary>
        void DrawCenteredText(Canvas canvas, string text, RectangleF rect, Paint paint)
        {
            float offsetY = Context.DipsToPixels(2);
            float textWidth = paint.MeasureText(text);
            float textHeight = paint.TextSize;
            var dx = rect.Width / 2 - textWidth / 2;
            var dy = rect.Height / 2 - textHeight / 2 + textHeight - offsetY;
            var drawPoint = new System.Drawing.PointF(rect.X + dx, rect.Y + dy);
            canvas.DrawText(text, drawPoint.X, drawPoint.Y, paint);
        }

        void ShowDateItemPopover(SliderItem day)
        {
        }

        void HidePopover()
        {
        }

        /// <summary>
        /// Records the touch point with MainActivity before hit testing. Only the highlight changes
        /// here; Date stays as it is until the finger lifts.
        /// </summary>
        void HandleTouchDown(MotionEvent e)
        {
            var loc = new System.Drawing.PointF(e.GetX(), e.GetY());
            MainActivity.RegisterTouchInfo(new TouchInfo(this, loc));

            // Only selectable cells can be hit. Touches on the current-month label, the padding or
            // outside all cells leave the highlight as it is.
            var day = _items.FirstOrDefault(d => d.IsSelectable && d.Bounds.Contains(loc));
            if (day == null)
            {
                return;
            }
            var selectedDay = _items.FirstOrDefault(d => d.IsSelected);
            if (selectedDay != day)
            {
                selectedDay.IsSelected = false;
                day.IsSelected = true;
                Invalidate();
            }
            ShowDateItemPopover(day);
        }

        /// <summary>
        /// Commits whichever cell is highlighted when the gesture ends, even if the finger lifted
        /// outside the strip after a drag.
        /// </summary>
        void HandleTouchUp(MotionEvent e)
        {
            HidePopover();

            var selectedDay = _items.FirstOrDefault(d => d.IsSelected);
            // A month cell sets Date to the first day of that month. This changes the month, so
            // the cells are rebuilt around it, and the highlight moves to the first day or week of
            // the new month.
            if (selectedDay is SliderMonthItem)
            {
                // selecting different month
                Date = selectedDay.StartDate;
                RaiseDateChanged();
            }
            else
            {
                // Day cells have equal start and end. For a week that starts in the previous
                // month, such as the 27th of the previous month to the 5th of this one, the end
                // date is taken so Date stays in the shown month. Otherwise the week's first day
                // is used.
                var date = selectedDay.StartDate.Month == _date.Month ? selectedDay.StartDate : selectedDay.EndDate;
                // In week mode, releasing on the week that already holds Date still moves Date to
                // that week's start, unless Date is already that start. In that case nothing is
                // raised.
                if (date != _date)
                {
                    Date = date;
                    RaiseDateChanged();
                }
            }
        }

        /// <summary>
        /// Clears and recreates every cell. Each new cell starts unselected, so the highlight is
        /// restored at the end from _date.
        /// </summary>
        void UpdateSliderItems()
        {
            _items.Clear();

            // startDate is the first day of the shown month and lastDate is its last day. For
            // example, a 30-day month runs from the 1st to the 30th.
            var startDate = new DateTime(_date.Year, _date.Month, 1);
            var firstDate = startDate;
            var lastDate = startDate.AddMonths(1).AddDays(-1);
            // Week mode widens the range to whole Monday–Sunday weeks. A month starting on a
            // Wednesday moves firstDate back two days, and one ending on a Friday moves lastDate
            // forward two days.
            if (_viewMode == SchedulerViewMode.Week)
            {
                while (firstDate.DayOfWeek != DayOfWeek.Monday)
                {
                    firstDate = firstDate.AddDays(-1);
                }
                while (lastDate.DayOfWeek != DayOfWeek.Sunday)
                {
                    lastDate = lastDate.AddDays(1);
                }
            }

            // Uses the current view size. Before layout these are zero, and OnSizeChanged rebuilds
            // the cells once real sizes exist.
            float width = Width;
            float height = Height;
            float x = _paddingWidth;
            float y = 0;
            var previousMonth = new SliderMonthItem
            {
                PopoverCaption = startDate.AddMonths(-1).GetMonthName(),
                Caption = startDate.AddMonths(-1).GetShortMonthName(),
                Bounds = new RectangleF(x, y, _monthWidth, height),
                StartDate = startDate.AddMonths(-1),
                EndDate = startDate.AddDays(-1),
                IsSelectable = true,
                IsSelected = false,
                MonthItemType = SliderMonthItemType.PreviousMonth
            };
            _items.Add(previousMonth);
            x += previousMonth.Bounds.Width;

            var currentMonth = new SliderMonthItem
            {
                Caption = startDate.GetShortMonthName(),
                Bounds = new RectangleF(x, y, _monthWidth, height),
                StartDate = startDate,
                EndDate = startDate.AddMonths(1).AddDays(-1),
                IsSelectable = false,
                IsSelected = false,
                MonthItemType = SliderMonthItemType.CurrentMonth
            };
            _items.Add(currentMonth);
            x += currentMonth.Bounds.Width;

            int daysCount = _viewMode == SchedulerViewMode.Day ? 1 : 7;
            // Gives the number of cells. In Day mode it is one per day of the month. In Week mode
            // the span is a whole number of weeks, so a 35-day span gives 5 cells.
            int visibleDaysCount = (int)Math.Ceiling((double)((int)lastDate.Subtract(firstDate).TotalDays + 1) / daysCount);
            // Day cells share what is left after the padding on both sides and the three month
            // cells. For example, width 1000, padding 10, month width 80 and 30 days give (1000 -
            // 20 - 240) / 30 ≈ 24.67px per cell.
            var dayWidth = (width - _paddingWidth * 2 - _monthWidth * 3) / visibleDaysCount;

            var dayHeight = height;

            var date = firstDate;
            var dateTo = date.AddDays(daysCount - 1);
            // Adds cells while a whole cell's range still fits within lastDate. In Week mode the
            // span is whole weeks, so the last week is included.
            while (dateTo <= lastDate)
            {
                var item = new SliderItem
                {
                    Bounds = new RectangleF(x, y, dayWidth, dayHeight),
                    StartDate = date,
                    EndDate = dateTo,
                    IsSelectable = true,
                    IsSelected = false
                };
                if (_viewMode == SchedulerViewMode.Day)
                {
                    item.PopoverCaption = date.FormatLongDate();
                    item.Caption = date.Day.ToString();
                }
                else
                {
                    // The week caption's end shows only the day number when the whole widened
                    // range lies in one month. Otherwise both ends use GetShortDayOfMonth.
                    string caption = firstDate.Month == lastDate.Month ? $"{date.GetShortDayOfMonth()} - {dateTo.Day}" : $"{date.GetShortDayOfMonth()} - {dateTo.GetShortDayOfMonth()}";
                    item.PopoverCaption = caption;
                    item.Caption = caption;
                }

                x += dayWidth;
                date = date.AddDays(daysCount);
                dateTo = date.AddDays(daysCount - 1);
                _items.Add(item);
            }

            // Placed right after the last day or week cell. The right padding left in the width
            // sum stays free after it.
            var nextItem = new SliderMonthItem
            {
                PopoverCaption = startDate.AddMonths(1).GetMonthName(),
                Caption = startDate.AddMonths(1).GetShortMonthName(),
                Bounds = new RectangleF(x, y, _monthWidth, height),
                StartDate = startDate.AddMonths(1),
                EndDate = startDate.AddMonths(2).AddDays(-1),
                IsSelectable = true,
                IsSelected = false,
                MonthItemType = SliderMonthItemType.NextMonth
            };
            _items.Add(nextItem);

            // Re-selects the cell for _date, then redraws the strip with the new bounds.
            UpdateSelectedDate();
            Invalidate();
        }

        /// <summary>
        /// Finds the first selectable cell whose inclusive range contains _date. The month cells
        /// cover only the adjacent months, so for a date in the shown month this is its day or week
        /// cell. If that cell is already highlighted, nothing is redrawn.
        /// </summary>
        void UpdateSelectedDate()
        {
            var currentlySelectedDay = _items.FirstOrDefault(d => d.IsSelected);
            var day = _items.FirstOrDefault(d => d.IsSelectable && d.StartDate <= _date && d.EndDate >= _date);
            if (currentlySelectedDay == day)
            {
                return;
            }
            if (currentlySelectedDay != null)
            {
                currentlySelectedDay.IsSelected = false;
            }
            day.IsSelected = true;
            Invalidate();
        }

        /// <summary>
        /// The null-conditional call skips raising when no handler is attached.
        /// </summary>
        void RaiseDateChanged()
        {
            DateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
