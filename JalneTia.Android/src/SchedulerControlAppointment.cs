/*
 * Wraps an IAppointment for drawing and touch handling in a scheduler view. Times pass through to
 * the source, and colors are converted from their integer form. Status, ownership, visibility and
 * connection details come from the source only when it is a ScheduleItemEntity; other sources get
 * fixed defaults. The view keeps interaction flags and slot indices here. Setting Bounds rebuilds
 * both resize handle rectangles.
 */
using Android.Content;
using Android.Graphics;
using System;
using System.Drawing;
using Color = Android.Graphics.Color;

namespace JalneTia;

public class SchedulerControlAppointment
{
    /// <summary>
    /// Pixel sizes read from dimension resources by the context constructor; they stay zero with
    /// the parameterless one.
    /// </summary>
    private int _dragHandleSize;
    private int _dragHandleInset;
    private RectangleF _bounds;

    public IAppointment Source { get; private set; }

    public DateTime StartTime
    {
        get
        {
            return Source.StartTime;
        }
        set
        {
            Source.StartTime = value;
        }
    }

    public DateTime EndTime
    {
        get
        {
            return Source.EndTime;
        }
        set
        {
            Source.EndTime = value;
        }
    }

    public string Caption
    {
        get
        {
            return Source.Caption;
        }
    }

    /// <summary>
    /// Null when the source category color is null; otherwise converted through ColorHelper.
    /// </summary>
    public Color? CategoryColor
    {
        get
        {
            if (Source.CategoryColor == null)
                return null;

            return ColorHelper.FromColorAsInt(Source.CategoryColor);
        }
    }

    public string CategoryCaption
    {
        get
        {
            return Source.CategoryCaption;
        }
    }

    public Color BackgroundColor
    {
        get
        {
            return ColorHelper.FromColorAsInt(Source.BackgroundColor);
        }
    }

    public bool IsHighlighted { get; set; }

    public bool IsDraggable { get; set; }

    public bool IsDragging { get; set; }

    public bool IsTopResizing { get; set; }

    public bool IsBottomResizing { get; set; }

    public bool IsDraggingOrResizing
    {
        get
        {
            return IsDragging || IsTopResizing || IsBottomResizing;
        }
    }

    /// <summary>
    /// Sources that are not a ScheduleItemEntity count as owned, Accepted, visible and not a
    /// connection in the properties below.
    /// </summary>
    public bool IsOwner
    {
        get
        {
            if (Source is ScheduleItemEntity scheduleItem)
                return scheduleItem.IsOwner;

            return true;
        }
    }

    public ScheduleItemStatus AppointmentStatus
    {
        get
        {
            if (Source is ScheduleItemEntity scheduleItem)
                return scheduleItem.Status;

            return ScheduleItemStatus.Accepted;
        }
    }

    public bool Visible
    {
        get
        {
            if (Source is ScheduleItemEntity scheduleItem)
                return scheduleItem.Visible;

            return true;
        }
    }

    public bool IsConnectionAppointment
    {
        get
        {
            if (Source is not ScheduleItemEntity scheduleItem)
                return false;

            return scheduleItem.ConnectedCompanyId != null
                || scheduleItem.ConnectedScheduleItemId != null
                || scheduleItem.StaffMember?.Type == StaffMemberType.Connection;
        }
    }

    public int StartTimeSlotIndex { get; set; }

    public int EndTimeSlotIndex { get; set; }

    /// <summary>
    /// Both indices are inclusive, so start 4 and end 6 give 3 slots.
    /// </summary>
    public int TimeSlotCount
    {
        get
        {
            return EndTimeSlotIndex - StartTimeSlotIndex + 1;
        }
    }

    public RectangleF Bounds
    {
        get
        {
            return _bounds;
        }
        // RectangleF is a struct, so handles only move when a whole new rectangle is assigned
        // here; editing a copy from the getter changes nothing.
        set
        {
            _bounds = value;
            SetupDragHandles();
        }
    }

    public RectangleF OriginalBounds { get; set; }

    public RectangleF TopResizeHandleBounds { get; private set; }

    public RectangleF BottomResizeHandleBounds { get; private set; }

    public SchedulerControlAppointment(Context context, IAppointment source)
    {
        _dragHandleSize = context.Resources.GetDimensionPixelSize(Resource.Dimension.appointmentDragHandleSize);
        _dragHandleInset = context.Resources.GetDimensionPixelSize(Resource.Dimension.appointmentDragHandleInset);
        Source = source;

        IsHighlighted = false;
        IsDraggable = false;
        IsDragging = false;
        IsTopResizing = false;
        IsBottomResizing = false;
    }

    /// <summary>
    /// Leaves Source null and the handle size and inset at zero.
    /// </summary>
    public SchedulerControlAppointment()
    {
    }

    public bool IntersectsWith(DateTime startTime, DateTime endTime)
    {
        // A cheap day-level test first; the hour comparison below only sees time of day and cannot
        // tell days apart.
        if (EndTime < DateTimeHelper.StartOfDay(startTime) || StartTime > DateTimeHelper.EndOfDay(endTime))
            return false;

        // Clips the appointment to the queried days. For example, 22:00 on day 1 to 02:00 on day
        // 2, queried for 01:00 to 03:00 on day 2, gives 0..2 against 1..3, which overlap.
        var startA = (float)GetStartTimeForDate(startTime).TimeOfDay.TotalHours;
        var endA = (float)GetEndTimeForDate(endTime).TimeOfDay.TotalHours;
        var startB = (float)startTime.TimeOfDay.TotalHours;
        var endB = (float)endTime.TimeOfDay.TotalHours;

        // The unit width on X is a filler so only the hour ranges decide.
        // RectangleF.IntersectsWith uses strict comparisons, so ranges that only touch, such as
        // one ending at 10:00 and one starting at 10:00, do not intersect.
        var boundsA = RectangleF.FromLTRB(0, startA, 1, endA);
        var boundsB = RectangleF.FromLTRB(0, startB, 1, endB);

        return boundsA.IntersectsWith(boundsB);
    }

    /// <summary>
    /// Returns StartTime if it lies within the day of date, otherwise that day's start.
    /// </summary>
    public DateTime GetStartTimeForDate(DateTime date)
    {
        if (StartTime >= DateTimeHelper.StartOfDay(date) && StartTime <= DateTimeHelper.EndOfDay(date))
            return StartTime;

        return DateTimeHelper.StartOfDay(date);
    }

    public DateTime GetEndTimeForDate(DateTime date)
    {
        if (EndTime >= DateTimeHelper.StartOfDay(date) && EndTime <= DateTimeHelper.EndOfDay(date))
            return EndTime;

        return DateTimeHelper.EndOfDay(date);
    }

    private void SetupDragHandles()
    {
        float halfWidth = _bounds.Width / 2;
        // Caps the inset at half the width so narrow appointments keep both handles on their own
        // side of the middle.
        float insetX = Math.Min(_dragHandleInset, halfWidth);
        float handleSize = _dragHandleSize;
        float handleMargin = handleSize / 2;

        // The top handle is centred on the top edge, inset from the right. The bottom handle is
        // centred on the bottom edge, inset from the left. For example, with left 0, top 100,
        // width 40, height 60, inset 30 and size 20, both handles sit at x 10, at y 90 and y 150.
        float rightResizeHandleX = _bounds.Right - insetX - handleMargin;
        float rightResizeHandleY = _bounds.Top - handleMargin;

        TopResizeHandleBounds = new RectangleF(rightResizeHandleX, rightResizeHandleY, handleSize, handleSize);

        float leftResizeHandleX = _bounds.Left + insetX - handleMargin;
        float leftResizeHandleY = _bounds.Bottom - handleMargin;

        BottomResizeHandleBounds = new RectangleF(leftResizeHandleX, leftResizeHandleY, handleSize, handleSize);
    }
}
