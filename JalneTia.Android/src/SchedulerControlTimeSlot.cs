/*
 * Plain data for one scheduler time row: start and end times, its rectangle, major and minor
 * flags, and its caption.
 */
using System;
using System.Drawing;

namespace JalneTia
{
    public class SchedulerControlTimeSlot
    {
        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public RectangleF Bounds { get; set; }

        public bool IsMajorSlot { get; set; }

        public bool IsMinorSlot { get; set; }

        public string Caption { get; set; }
    }
}
