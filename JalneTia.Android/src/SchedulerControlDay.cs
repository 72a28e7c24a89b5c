/*
 * Data for one scheduler day: its date, the rectangle it occupies, and an appointment list created
 * empty in the constructor for callers to fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace JalneTia
{
    public class SchedulerControlDay
    {
        public DateTime Date { get; set; }

        public RectangleF Bounds { get; set; }

        public List<SchedulerControlAppointment> Appointments { get; private set; }

        public SchedulerControlDay()
        {
            Appointments = new List<SchedulerControlAppointment>();
        }
    }
}
