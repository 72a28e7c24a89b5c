/*
 * Timesheets view model that shows the summary of a selected day in a separate detail workspace.
 * Each edit creates a TimesheetsMasterDetailDetailViewModel for the day and pushes it straight
 * onto the detail workspace; no events are hooked. After the date range changes, today's day, or
 * else the first day, is opened and becomes SelectedDay, and an empty range empties the detail
 * workspace.
 */
using System;
using Mellatra.Core;
using JalneTia.Common;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
	public class TimesheetsMasterDetailListViewModel : TimesheetsViewModel, IMasterDetailListViewModel
	{
        #region Variables
        private TimesheetsMasterDetailDetailViewModel _detailViewModel;
        /// <summary>
        /// Day shown in the detail workspace; the setter goes through SetProperty so bindings see
        /// changes.
        /// </summary>
        private TimesheetDaySummary _selectedDay;
        #endregion

        public TimesheetDaySummary SelectedDay
        {
            get { return _selectedDay; }
            set { SetProperty(ref _selectedDay, value); }
        }

        public TimesheetsMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
		{
            DetailWorkspace = detailWorkspace;
        }

        public override void EditDay(TimesheetDaySummary day)
        {
            DoEditDay(day);
        }

        public override bool CanChangeSelectedDay()
        {
            return CanClearDetail();
        }

        /// <summary>
        /// Replaces the current detail view model and pushes its view. This method itself makes no
        /// clear check; CanChangeSelectedDay performs one.
        /// </summary>
        private void DoEditDay(TimesheetDaySummary day)
        {
            _detailViewModel = CreateDetailViewModel(day);
            _detailViewModel.PushViewOnToWorkspace();
        }

        private void EditDefaultDay()
        {
            // Matches a day by date part against GetToday. For a range Monday to Sunday that
            // contains today, today's summary is chosen; for a range without today, the first day
            // is. Days must be non-empty, which UpdateDateRange checks.
            var sday = Days.FirstOrDefault(d => d.Date.Date == AppContext.Current.GetToday());
            if (sday == null)
                sday = Days.First();

            DoEditDay(sday);
            SelectedDay = sday;
        }

        /// <summary>
        /// Returns false without changing the range while the detail workspace cannot be cleared.
        /// Otherwise it opens the default day, or clears the detail workspace when Days is null or
        /// empty.
        /// </summary>
        protected override async Task<bool> UpdateDateRange(DateTime date)
        {
            if(!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }

            var result = await base.UpdateDateRange(date);
            if(Days != null && Days.Count() > 0)
                EditDefaultDay();
            else
            {
                ClearDetailWorkspace();
            }

            return result;
        }

        /// <summary>
        /// Dismissal is allowed with no day open; otherwise the open day view model decides, here
        /// and in OnDismissViewRequested.
        /// </summary>
        protected override bool OnCanDismissView()
        {
            if (_detailViewModel == null)
                return true;

            return _detailViewModel.CanDismissView();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if (_detailViewModel == null)
                return true;

            return _detailViewModel.DismissViewRequested(requestor);
        }

        /// <summary>
        /// True when the detail workspace can clear its views. Otherwise it calls ClearViews with
        /// this list as requestor and returns false.
        /// </summary>
        private bool CanClearDetail()
        {
            if (!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }
            return true;
        }
        private void ClearDetailWorkspace()
        {
            ClearDetailViewModel();
            DetailWorkspace.ClearViews(this);
        }
        private void ClearDetailViewModel()
        {
            if (_detailViewModel != null)
            {
                _detailViewModel = null;
            }
        }

        /// <summary>
        /// Forgets the previous view model before creating one for the given day.
        /// </summary>
        private TimesheetsMasterDetailDetailViewModel CreateDetailViewModel(TimesheetDaySummary day)
        {
            ClearDetailViewModel();
            return new TimesheetsMasterDetailDetailViewModel(DetailWorkspace, day);
        }

    }
}
