/*
 * Groups one staff member's timesheet entries for a single date into an observable summary that
 * keeps them sorted and exposes a formatted date title, a total duration and a billable total. The
 * constructor fills the collection, sorts it, sets the title and computes the totals. Later edits
 * to the entries are picked up only when Update is called, which sorts again, recomputes the
 * totals and raises Updated, so TimesheetWeekSummary can add up its days again. The sort order
 * comes from a global system option that is read on every sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class TimesheetDaySummary: ObservableObject
    {
        private StaffMemberEntity _staffMember;
        private DateTime _date;
        private string _title;
        private double _total;
        private double _billableTotal;
        /// <summary>
        /// The collection is handed out by reference; anyone who adds, removes or edits entries
        /// must call Update so the order and totals follow.
        /// </summary>
        private FastObservableCollection<TimesheetEntryEntity> _timesheetEntries = new FastObservableCollection<TimesheetEntryEntity>();

        public StaffMemberEntity StaffMember => _staffMember;

        public DateTime Date => _date;

        public string Title { get { return _title; } private set { SetProperty(ref _title, value); } }

        public double Total { get { return _total; } private set { SetProperty(ref _total, value); } }

        public double BillableTotal { get { return _billableTotal; } private set { SetProperty(ref _billableTotal, value); } }

        public FastObservableCollection<TimesheetEntryEntity> TimesheetEntries => _timesheetEntries;

        public event EventHandler Updated;

        public TimesheetDaySummary(StaffMemberEntity staffMember, DateTime date, IEnumerable<TimesheetEntryEntity> timesheetEntries)
        {
            _staffMember = staffMember;
            _date = date;

            _timesheetEntries.AddRange(timesheetEntries);

            SortTimesheetEntries();

            UpdateTitle();
            UpdateTotals();
        }

        private void SortTimesheetEntries()
        {
            var items = new List<TimesheetEntryEntity>();
            // In duration mode start and end times are not required by the validator, so entries
            // keep creation order; otherwise they sort by start then end, e.g. 09:00–10:00 comes
            // before 09:00–11:00.
            if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
            {
                items.AddRange(_timesheetEntries.OrderBy(tse => tse.CreatedOn));
            }
            else
            {
                items.AddRange(_timesheetEntries.OrderBy(tse => tse.StartTime).ThenBy(tse => tse.EndTime));
            }
            // The sorted list is built first because the LINQ query enumerates _timesheetEntries
            // itself, and Fill then rewrites that same collection.
            _timesheetEntries.Fill(items);
        }

        private void UpdateTitle()
        {
            Title = DateTimeHelper.FormatLongDate(_date);
        }

        private void UpdateTotals()
        {
            Total = _timesheetEntries.Select(tse => tse.Duration).Sum();
            // Only entries linked to a job count as billable; e.g. durations 2.0 with a JobId and
            // 1.5 without give Total 3.5 and BillableTotal 2.0.
            BillableTotal = _timesheetEntries.Where(tse => tse.JobId.HasValue).Select(tse => tse.Duration).Sum();
        }

        /// <summary>
        /// The title is not recomputed here because the date is fixed at construction.
        /// </summary>
        public void Update()
        {
            SortTimesheetEntries();
            UpdateTotals();
            RaiseUpdated();
        }

        private void RaiseUpdated()
        {
            if (Updated != null)
            {
                Updated(this, EventArgs.Empty);
            }
        }
    }
}
