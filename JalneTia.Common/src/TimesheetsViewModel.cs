/*
 * Drives a weekly timesheet view for the current staff member. It turns a date into a seven-day
 * window that starts on the configured week-start day, fetches that window's entries and wraps
 * them in a week summary. It then raises change notifications so bound views refresh Title, Days
 * and the totals. Loading starts from today, then moves by whole weeks or reloads the shown week.
 * Both constructors subscribe to saved-entry messages, which reload the week when the saved
 * entry's date falls inside it, and dispose removes that subscription.
 */
using CommunityToolkit.Mvvm.Messaging;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Timesheets;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class TimesheetsViewModel : ViewModel
    {
        #region Read-only

        private readonly IMessagingService _messagingService;
        private readonly StaffMemberEntity _staffMember;

        #endregion

        #region Members

        private DateTime _weekStart;
		private DateTime _weekEnd;

        private TimesheetWeekSummary _weekSummary;

        /// <summary>
        /// Bumped by each GetTimesheetEntries call; a response is applied only while the counter
        /// still equals the value taken when its request began.
        /// </summary>
        private int _loadVersion;

        #endregion

        #region Properties

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Timesheets;

        /// <summary>
        /// True when the workspace holds any view whose view model has a different type from this
        /// one; false without a workspace.
        /// </summary>
        public virtual bool CanGoBack => Workspace != null ? Workspace.Views.Any(v => v.ViewModel.GetType() != GetType()) : false;

        public string Title => _weekSummary?.Title;

        public double Total => _weekSummary == null ? 0 : _weekSummary.Total;

        public double BillableTotal => _weekSummary == null ? 0 : _weekSummary.BillableTotal;

        public FastObservableCollection<TimesheetDaySummary> Days => _weekSummary?.Days;

        public bool ShowFab => DeviceType != DeviceType.Tablet;

        #endregion

        #region Constructors

        public TimesheetsViewModel(IWorkspace workspace)
            : base(workspace)
        {
            _staffMember = AppContext.Current.StaffMember;
            _messagingService = AppContext.GetService<IMessagingService>();

            SetupListeners();
        }

        /// <summary>
        /// Takes the messaging service as passed rather than resolving it from AppContext, and
        /// hands no workspace to the base class.
        /// </summary>
        public TimesheetsViewModel(IFeatureFlagService featureFlagService, IMessagingService messagingService)
        {
            _messagingService = messagingService;
            _staffMember = AppContext.Current.StaffMember;

            SetupListeners();
        }

        #endregion

        #region Methods

        #region Loading

        protected override async void OnLoadDefaultData()
        {
            await UpdateDateRange(AppContext.Current.GetToday());
        }

        public async Task<bool> RefreshTimesheets()
        {
            return await UpdateDateRange(_weekStart);
        }

        public void MoveToNextWeek()
        {
            IncWeek(true);
        }

        public void MoveToPreviousWeek()
        {
            IncWeek(false);
        }


        public virtual void EditDay(TimesheetDaySummary day)
        {
            // Opens the chosen day's summary on the current workspace.
            var viewModel = new TimesheetsDaySummaryViewModel(CurrentWorkspace, day);

            viewModel.PushViewOnToWorkspace();
        }

        public virtual bool CanChangeSelectedDay()
        {
            return true;
        }

        private async void IncWeek(bool forward)
        {
            // Forward steps from the start, backward from the end; UpdateDateRange realigns either
            // way. For a Monday-start week of Mon 8 to Sun 14, going back gives Sun 7, which
            // FindWeekStart moves to Mon 1.
            await UpdateDateRange(forward ? _weekStart.AddDays(7) : _weekEnd.AddDays(-7));
        }

        protected virtual async Task<bool> UpdateDateRange(DateTime date)
        {
            // The window runs from the first day's start to the end of the sixth day after it,
            // seven days inclusive.
            _weekStart = FindWeekStart(date).StartOfDay();
            _weekEnd = _weekStart.AddDays(6).EndOfDay();

            return await GetTimesheetEntries();
        }

        public DateTime FindWeekStart(DateTime dateTime)
        {
            // Maps the configured week-start id to a DayOfWeek.
            var startDay = TimesheetWeekDayId.GetDayOfWeekFromId(AppContext.Current.SystemOptions.TimesheetWeekStart);

            // Walks back one day at a time, at most six steps. With a Monday start, a Thursday
            // goes back three days; a date already on the start day is returned as is, without its
            // time.
            while (dateTime.DayOfWeek != startDay) {
                dateTime = dateTime.AddDays(-1);
            }

            return dateTime.Date;
        }

        protected virtual async Task<bool> GetTimesheetEntries()
        {
            IsLoading = true;

            var version = ++_loadVersion;

            var response = await TimesheetRequests.GetTimesheetEntries(_staffMember, _weekStart, _weekEnd);

            // A newer load has started since this one; its result replaces this one.
            if (version != _loadVersion) return false;

            // A null response keeps the previous summary, still clears IsLoading and returns
            // false.
            if (response != null)
            {
                LoadTimesheetEntries(response);
            }

            IsLoading = false;

            EndLoadingAnalytics();

            return response != null;
        }

        private void LoadTimesheetEntries(TimesheetData timesheetData)
        {
            // Entries must be attached to the default domain context before
            // AttachedTimesheetEntries is read.
            timesheetData.AttachToDomainContext(MellatraDomainContext.Default);

            var timesheetEntries = timesheetData.AttachedTimesheetEntries;

            // Unhooks the old summary so it stops raising total changes on this view model once
            // replaced.
            if (_weekSummary != null) {
                _weekSummary.TotalsUpdated -= _weekSummary_TotalsUpdated;
			}

			_weekSummary = new TimesheetWeekSummary(_staffMember, _weekStart, _weekEnd, timesheetEntries);
            _weekSummary.TotalsUpdated += _weekSummary_TotalsUpdated;

            RaiseWeekPropertiesChanged();
        }

        /// <summary>
        /// A totals change within the same week re-raises only Total and BillableTotal, since Title
        /// and Days stay the same.
        /// </summary>
        private void _weekSummary_TotalsUpdated(object sender, EventArgs e)
        {
            RaiseWeekTotalPropertiesChanged();
        }

        #endregion

        private void RaiseWeekPropertiesChanged()
        {
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(Days));
            RaisePropertyChanged(nameof(Total));
            RaisePropertyChanged(nameof(BillableTotal));
        }

        private void RaiseWeekTotalPropertiesChanged()
        {
            RaisePropertyChanged(nameof(Total));
            RaisePropertyChanged(nameof(BillableTotal));
        }

        public void AddNew()
        {
            var viewModel = AppContext.GetViewModel<TimesheetEntryDetailViewModel>();
            // The detail view model shares this workspace before AddNew runs.
            viewModel.Workspace = Workspace;
            viewModel.AddNew();
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // Removes the saved-entry subscription made by the constructors.
            TearDownListeners();
        }

        private void SetupListeners()
        {
            _messagingService.Subscribe<TimesheetEntrySavedMessage>(this, OnTimesheetEntrySaved);
        }

        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<TimesheetEntrySavedMessage>(this);
        }

        private async void OnTimesheetEntrySaved(TimesheetEntrySavedMessage timesheetEntrySavedMessage)
        {
            // Messages without an Id are ignored; the entry is looked up in the default domain
            // context and compared by date only against the shown week's first and last day, then
            // reloaded for the current range.
            if (!timesheetEntrySavedMessage.Id.HasValue) return;

            var timesheetEntry = MellatraDomainContext.Default.TimesheetEntries.FirstOrDefault(te => te.Id == timesheetEntrySavedMessage.Id);
            if (timesheetEntry == null) return;

            if (timesheetEntry.StartTime.Date.IsBetween(_weekStart.Date, _weekEnd.Date))
            {
                await GetTimesheetEntries();
            }
        }


        #endregion

    }
}
