/*
 * Builds one TimesheetDaySummary for each calendar date from weekStart to weekEnd, giving each day
 * the entries whose start time falls on that date, and keeps the week's Total and BillableTotal as
 * sums over the days. Each day's Updated event triggers a new sum and a TotalsUpdated event, so
 * calling Update on a day carries through to the week. The title is built from the two boundary
 * dates, and the constructor sets it before building the days and totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class TimesheetWeekSummary : ObservableObject
    {
        private StaffMemberEntity _staffMember;
        private string _title;
        private double _total;
        private double _billableTotal;
        private FastObservableCollection<TimesheetDaySummary> _days = new FastObservableCollection<TimesheetDaySummary>();

        public StaffMemberEntity StaffMember { get { return _staffMember; } private set { SetProperty(ref _staffMember, value); } }

        public string Title { get { return _title; } private set { SetProperty(ref _title, value); } }

        public double Total { get { return _total; } private set { SetProperty(ref _total, value); } }

        public double BillableTotal { get { return _billableTotal; } private set { SetProperty(ref _billableTotal, value); } }

        public FastObservableCollection<TimesheetDaySummary> Days => _days;

        public event EventHandler TotalsUpdated;

        public TimesheetWeekSummary(StaffMemberEntity staffMember, DateTime weekStart, DateTime weekEnd, IEnumerable<TimesheetEntryEntity> timesheetEntries)
        {
            StaffMember = staffMember;

            Title = GetTitle(weekStart, weekEnd);

            UpdateDays(staffMember, weekStart, weekEnd, timesheetEntries);

            UpdateTotals();
        }

        private void UpdateDays(StaffMemberEntity staffMember, DateTime weekStart, DateTime weekEnd, IEnumerable<TimesheetEntryEntity> timesheetEntries)
        {
            // Notifications are suspended so that building the week raises a single collection
            // change rather than one per Add; the finally block resumes them and raises that
            // change even if building a day throws.
            _days.SuspendCollectionChangeNotification();

            try
            {
                _days.Clear();

                var currentDate = weekStart.Date;
                // The loop starts at weekStart's date but compares against weekEnd with its time,
                // so a weekEnd at midnight is still included; e.g. Monday 14:00 to the following
                // Sunday 00:00 gives seven days.
                while (currentDate <= weekEnd)
                {
                    // The lambda captures currentDate, which the loop advances; this works only
                    // because the day's constructor enumerates the query at once.
                    var timesheetEntriesForDay = timesheetEntries.Where(tse => tse.StartTime.Date == currentDate);

                    var day = new TimesheetDaySummary(staffMember, currentDate.Date, timesheetEntriesForDay);
                    day.Updated += day_Updated;

                    _days.Add(day);

                    currentDate = currentDate.AddDays(1);
                }
            }
            finally
            {
                _days.ResumeCollectionChangeNotification();
                _days.RaiseCollectionChanged();
            }
        }

        private void day_Updated(object sender, EventArgs e)
        {
            UpdateTotals();
        }

        /// <summary>
        /// The week totals add up the totals each day has cached, so they are only as current as
        /// each day's last Update.
        /// </summary>
        private void UpdateTotals()
        {
            Total = _days.Select(d => d.Total).Sum();
            BillableTotal = _days.Select(d => d.BillableTotal).Sum();

            RaiseTotalsUpdated();
        }

        private void RaiseTotalsUpdated()
        {
            if (TotalsUpdated != null)
            {
                TotalsUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only the months are compared: days 3 and 9 of June give "03 - 09 Jun" followed by the
        /// year, while 28 June to 4 July gives "28 Jun - 04 Jul" and the year; only weekEnd's year
        /// is shown.
        /// </summary>
        private string GetTitle(DateTime weekStart, DateTime weekEnd)
        {
            string title = null;

            if (weekEnd.Month == weekStart.Month)
            {
                title = $"{weekStart:dd} - {weekEnd:dd MMM yyyy}";
            }
            else
            {
                title = $"{weekStart:dd MMM} - {weekEnd:dd MMM yyyy}";
            }

            return title;
        }
    }
}
