/*
 * Drives a scheduler screen. It shows schedule items, generated recurring-job occurrences and
 * external calendar events for a chosen set of staff members, plus an inbox of unconfirmed
 * schedule items. Changing the current date or view mode calls LoadAppointmentsAsync, which
 * fetches up to three sources in parallel for a padded date range, remembers that range and
 * rebuilds Appointments on the main thread under a shared lock. Add, edit and delete flows go
 * through ScheduleItemDetailViewModel callbacks into EditCallback and then Save, Cancel or Delete,
 * which all end in DoSave. The Open* entry points set the date and view mode through the fields,
 * stop user settings from being saved and present the view modally.
 */
using System.Windows.Input;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

public class SchedulerViewModel : ViewModel, IActionableHolder, IRefreshableViewModel
{
    /// <summary>
    /// Resolved once in the constructor. It gates connection features, connection scheduling (which
    /// staff list is used) and whether recurring jobs are fetched.
    /// </summary>
    private readonly IFeatureAccessService _featureAccessService;

    public override PageNavigationKey? NavigationKey => PageNavigationKey.Scheduler;

    /// <summary>
    /// Staff filter for everything displayed. The constructor fills it from settings or the current
    /// user, SelectStaff replaces it with the picker's choice, and SelectStaffMember narrows it to
    /// one id.
    /// </summary>
    private List<Guid> _staffMemberIds = new();

    /// <summary>
    /// Raw caches filled by the loaders and merged into Appointments by UpdateAppointments. The
    /// loaders change them inside _appointmentUpdateLock because they may run off the main thread.
    /// </summary>
    private readonly FastObservableCollection<ScheduleItemEntity> _scheduleItems = new();
    private readonly FastObservableCollection<RecurringJobEntity> _recurringJobs = new();
    private readonly FastObservableCollection<ExternalEvent> _externalEvents = new();
    /// <summary>
    /// Holds ViewMode, ShowExternalEvents and HiddenStaffMembers, so the view mode survives between
    /// scheduler instances. It is written back only while _saveUserSettings is true.
    /// </summary>
    private SchedulerViewModelSettings _settings = UserSettingsHelper.LoadSettings<SchedulerViewModelSettings>();
    private readonly object _isLoadingCountLock = new();
    /// <summary>
    /// Shared by the three loaders and UpdateAppointments. After ConfigureAwait(false) a loader's
    /// cache update can overlap a rebuild, and the lock keeps them apart.
    /// </summary>
    private readonly object _appointmentUpdateLock = new();

    /// <summary>
    /// True only for a scheduler built without a job. Every Open* entry point clears it, so choices
    /// made in those views are not persisted.
    /// </summary>
    private bool _saveUserSettings = true;
    /// <summary>
    /// Starts as the current time. OnLoadDefaultData later sets it to today through the property,
    /// which triggers the first load.
    /// </summary>
    private DateTime _currentDate = AppContext.Current.GetNow();
    /// <summary>
    /// The range last requested. LoadAppointmentsForDateRangeAsync skips a request when the new
    /// range lies inside it. Resetting it to null forces the next load. The end also caps how far
    /// recurring occurrences are generated.
    /// </summary>
    private DateTime? _currentDateFrom;
    private DateTime? _currentDateTo;
    /// <summary>
    /// Number of range loads in flight. For example, a date change during a view-mode load raises
    /// it to 2, and IsLoading stays true until both finish.
    /// </summary>
    private int _isLoadingCount;
    /// <summary>
    /// Set when an Open* entry point opens the editor for an item over a modal scheduler.
    /// EditCallback clears it and closes the view after the first edit action.
    /// </summary>
    private bool _appointmentModalFromExternalSource;
    private bool _actionsAreVisible = true;
    private FastObservableCollection<IAppointment> _appointments = new();
    private FastObservableCollection<JobEntity> _jobList;
    private FastObservableCollection<ScheduleItemEntity> _unconfirmedScheduleItems = new();
    /// <summary>
    /// Makes OnLoadDefaultData run once. The Open* methods set it first, so the default load does
    /// not run on top of the load they start themselves.
    /// </summary>
    private bool _isInitialised;
    private string _inboxCaption;
    private bool _scheduleIsVisible;
    private bool _inboxIsVisible;
    private bool _inboxEmptyViewIsVisible;
    private IAppointment _selectedAppointment;

    /// <summary>
    /// When set, schedule items belonging to this job are shown whatever the staff filter, and
    /// settings are not saved. The add button shows only on phones.
    /// </summary>
    public JobEntity Job { get; private set; }
    public bool IsLoading
    {
        // Combines the base flag with the counter. Setting IsLoading false clears only the base
        // flag, so the spinner stays while a range load is still running.
        get => base.IsLoading || _isLoadingCount > 0;
        set => base.IsLoading = value;
    }

    /// <summary>
    /// Fires when a new Appointment is selected.
    /// To be used by the UI
    /// </summary>
    public event EventHandler SelectedAppointmentChanged;

    /// <summary>
    /// Builds the initial staff filter, the command and the visibility flags from the persisted
    /// settings before any data is loaded.
    /// </summary>
    public SchedulerViewModel(IWorkspace workspace, JobEntity job)
        : base(workspace)
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        Job = job;

        _saveUserSettings = job == null;

        // Dispatchers start with every eligible staff member except those hidden in settings.
        // Everyone else sees only their own schedule.
        if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
        {
            // Connection scheduling switches the source to AllActiveStaffMembers. Partner staff
            // are excluded either way.
            var staffMembers = _featureAccessService.IsConnectionSchedulingAvailable()
                ? MellatraDomainContext.Default.AllActiveStaffMembers
                : MellatraDomainContext.Default.ActiveStaffMembers;

            _staffMemberIds.AddRange(
                staffMembers
                    .Where(sm => !sm.IsPartnerStaff)
                    .Select(sm => sm.Id)
                    .Where(id => !_settings.HiddenStaffMembers.Contains(id)));
        }
        else
        {
            _staffMemberIds.Add(AppContext.Current.StaffMember.Id);
        }
        // Switching to Day goes through the ViewMode setter, so it saves settings, starts a load
        // and updates visibility.
        ViewSchedulerCommand = new Command(() =>
        {
            ViewMode = SchedulerViewMode.Day;
        });
        // The inbox collection is still empty here. A persisted Inbox mode therefore shows the
        // empty inbox view until the unconfirmed items arrive.
        CalculateViewVisibility();
        CalculateActionsVisibility();

        // Shows the caption without a count until LoadUnconfirmedScheduleItems reports how many
        // are pending.
        CalculateInboxCaption(0);
    }

    /// <summary>
    /// Runs the first full load once. It is async void, so callers cannot await it.
    /// </summary>
    protected override async void OnLoadDefaultData()
    {
        if (_isInitialised)
        {
            return;
        }

        _isInitialised = true;
        IsLoading = true;

        try
        {
            // The inbox request starts before the date is set, so it runs alongside the
            // appointment load that the CurrentDate setter starts without awaiting. The setter
            // loads only if the value differs from the field.
            var loadUnconfirmedScheduleItemsTask = LoadUnconfirmedScheduleItems();
            CurrentDate = AppContext.Current.GetToday();
            await loadUnconfirmedScheduleItemsTask;
            // Needs the inbox items already attached to decide whether to open on the inbox.
            SetViewToInboxIfRequired();
            // Cleared after the first load, so later scheduler loads do not switch to the inbox on
            // their own.
            AppContext.Current.SchedulerFirstLoad = false;
        }
        finally
        {
            // Clears only the base flag. The getter stays true while _isLoadingCount is above
            // zero.
            IsLoading = false;
        }
    }

    /// <summary>
    /// Fetches every unconfirmed item, attaches it to the shared domain context and rebuilds the
    /// inbox from there. A null response returns without touching the inbox or caption.
    /// </summary>
    private async Task LoadUnconfirmedScheduleItems()
    {
        if (!_featureAccessService.IsConnectionsAvailable())
        {
            return;
        }

        var scheduleItemData = await SchedulerRequests.GetAllUnconfirmedScheduleItems();

        if (scheduleItemData == null)
        {
            return;
        }

        scheduleItemData.AttachToDomainContext(MellatraDomainContext.Default);
        RefreshUnconfirmedScheduleItemsFromDomainContext();
    }

    /// <summary>
    /// Rebuilds the inbox from the domain context, not from a response. It also runs after saves,
    /// accepts and declines to reflect local changes.
    /// </summary>
    private void RefreshUnconfirmedScheduleItemsFromDomainContext()
    {
        if (!_featureAccessService.IsConnectionsAvailable())
        {
            return;
        }

        // Taken as a list before Clear, so the count used for the caption matches what was added.
        var unconfirmedScheduleItems = MellatraDomainContext.Default.UnconfirmedScheduleItems.ToList();

        _unconfirmedScheduleItems.Clear();
        _unconfirmedScheduleItems.AddRange(unconfirmedScheduleItems);

        // Inbox emptiness decides between InboxIsVisible and InboxEmptyViewIsVisible, so both are
        // recomputed with the caption.
        CalculateInboxCaption(unconfirmedScheduleItems.Count());
        CalculateViewVisibility();
    }

    /// <summary>
    /// A count of 3 formats ScheduleViewPendingWithCount with 3. A count of 0 or less uses the
    /// plain ScheduleViewPending text.
    /// </summary>
    private void CalculateInboxCaption(int count)
    {
        InboxCaption = count > 0
            ? string.Format(AppStrings.ScheduleViewPendingWithCount, count)
            : AppStrings.ScheduleViewPending;
    }

    /// <summary>
    /// Switches to the inbox only when all three hold: the app-wide first-load flag is still set,
    /// connections are available and at least one unconfirmed item exists. The ViewMode setter then
    /// skips loading appointments.
    /// </summary>
    private void SetViewToInboxIfRequired()
    {
        if (AppContext.Current.SchedulerFirstLoad
            && _featureAccessService.IsConnectionsAvailable()
            && MellatraDomainContext.Default.UnconfirmedScheduleItems.Any())
        {
            ViewMode = SchedulerViewMode.Inbox;
        }
    }

    /// <summary>
    /// The three flags are exclusive. Day or Week shows the schedule. Inbox with 2 items shows the
    /// inbox list, and Inbox with none shows the empty view.
    /// </summary>
    private void CalculateViewVisibility()
    {
        ScheduleIsVisible = ViewMode != SchedulerViewMode.Inbox;
        InboxIsVisible = ViewMode == SchedulerViewMode.Inbox && UnconfirmedScheduleItems.Any();
        InboxEmptyViewIsVisible = ViewMode == SchedulerViewMode.Inbox && !UnconfirmedScheduleItems.Any();
    }

    private void CalculateActionsVisibility()
    {
        ActionsAreVisible = ViewMode != SchedulerViewMode.Inbox;
    }

    /// <summary>
    /// Writes _settings.ViewMode directly, not through the setter, so nothing is saved, no extra
    /// load starts and no ViewMode change is raised. Inbox becomes Week, other modes stay. The
    /// loads start before the modal presentation so the requests overlap the animation.
    /// </summary>
    public async Task OpenSchedulerAsync()
    {
        _isInitialised = true; // Don't load when opened
        _saveUserSettings = false;
        if (ViewMode == SchedulerViewMode.Inbox)
        {
            _settings.ViewMode = SchedulerViewMode.Week;
            CalculateViewVisibility();
            CalculateActionsVisibility();
        }

        // Assigning the field avoids the CurrentDate setter's un-awaited load.
        // LoadAppointmentsAsync reads the getter, which returns this field.
        _currentDate = AppContext.Current.GetToday();
        var loadAppointmentsTask = LoadAppointmentsAsync();
        var loadUnconfirmedScheduleItemsTask = LoadUnconfirmedScheduleItems();
        await PresentModalViewAsync(TransitionAnimation.Slide);

        await loadUnconfirmedScheduleItemsTask;
        await loadAppointmentsTask;
    }

    /// <summary>
    /// Opens the item's day and selects it. Inbox becomes Day, while Week stays Week, in which case
    /// the three-week range around that day is loaded.
    /// </summary>
    public async Task OpenAtScheduleItemAsync(ScheduleItemEntity scheduleItem)
    {
        _isInitialised = true;
        _saveUserSettings = false;
        if (ViewMode == SchedulerViewMode.Inbox)
        {
            _settings.ViewMode = SchedulerViewMode.Day;
            CalculateViewVisibility();
            CalculateActionsVisibility();
        }

        _currentDate = scheduleItem.StartTime.Date;
        var loadAppointmentsTask = LoadAppointmentsAsync();
        await PresentModalViewAsync(TransitionAnimation.Slide);
        // LoadAppointmentsAsync returns false if any loader failed. The view stays presented but
        // nothing is selected.
        if (!await loadAppointmentsTask)
        {
            return;
        }

        SetSelectedAppointment(scheduleItem);
    }

    /// <summary>
    /// Unlike the other entry points this forces Day mode even from Week. It loads before
    /// presenting and does not present at all if loading fails.
    /// </summary>
    public async Task OpenScheduleItemAsync(ScheduleItemEntity scheduleItem)
    {
        _isInitialised = true;
        _saveUserSettings = false;
        if (ViewMode != SchedulerViewMode.Day)
        {
            _settings.ViewMode = SchedulerViewMode.Day;
            CalculateViewVisibility();
            CalculateActionsVisibility();
        }

        _currentDate = scheduleItem.StartTime.Date;
        if (!await LoadAppointmentsAsync())
        {
            return;
        }

        await PresentModalViewAsync(TransitionAnimation.None);

        EditScheduleItem(scheduleItem);
        // IsModal is captured after presenting, so EditCallback closes this modal once the editor
        // finishes.
        _appointmentModalFromExternalSource = IsModal;
    }

    /// <summary>
    /// Handles two kinds of notification. A cancellation only drops the local copy and shows its
    /// day. Any other type fetches the item by id and then selects and edits it. The result is true
    /// only when the item was loaded and all loaders succeeded.
    /// </summary>
    public async Task<bool> OpenScheduleItemFromNotificationAsync(ScheduleItemNotification scheduleItemNotification)
    {
        _isInitialised = true;
        _saveUserSettings = false;
        if (ViewMode == SchedulerViewMode.Inbox)
        {
            _settings.ViewMode = SchedulerViewMode.Day;
            CalculateViewVisibility();
            CalculateActionsVisibility();
        }

        // The comparison is exact and case-sensitive. Any other value takes the fetch-and-edit
        // path.
        if (scheduleItemNotification.NotificationType == "ScheduleItemCancelled")
        {
            var cancelledScheduleItem = MellatraDomainContext.Default.ScheduleItems.FirstOrDefault(
                s => s.Id == scheduleItemNotification.ScheduleItemId);

            if (cancelledScheduleItem != null)
            {
                // Detaches only the copy held in the domain context. No request is sent for the
                // cancelled item.
                MellatraDomainContext.Default.ScheduleItems.Detach(cancelledScheduleItem);
            }

            _currentDate = scheduleItemNotification.StartTime.Date;
            var loadAppointmentsTask = LoadAppointmentsAsync();
            await PresentModalViewAsync(TransitionAnimation.None);
            return await loadAppointmentsTask;
        }
        else
        {
            (ScheduleItemEntity scheduleItem, WebExceptionWithReasonText? reason) =
                await SchedulerRequests.GetScheduleItemById(scheduleItemNotification.ScheduleItemId);

            // Matches any non-null reason. The scheduler then opens on today, shows the reason
            // text in an alert and returns false without selecting anything.
            if (reason is {} error)
            {
                _currentDate = AppContext.Current.GetToday();

                var loadAppointmentsTask = LoadAppointmentsAsync();
                await PresentModalViewAsync(TransitionAnimation.None);
                // The alert waits until the modal is presented, so it appears over the scheduler.
                // The load keeps running and is awaited afterwards.
                await AlertAsync(error.ReasonText);

                await loadAppointmentsTask;
                return false;
            }

            // Attach's return value replaces the fetched instance. All later steps, including
            // selection and editing, use the entity the domain context returned.
            scheduleItem = MellatraDomainContext.Default.ScheduleItems.Attach(scheduleItem);

            _currentDate = scheduleItem.StartTime.Date;
            var loadAppointmentsTaskCont = LoadAppointmentsAsync();
            await PresentModalViewAsync(TransitionAnimation.None);

            if (!await loadAppointmentsTaskCont)
            {
                return false;
            }

            // Set before EditScheduleItem, so the editor's callback closes the modal when editing
            // ends.
            _appointmentModalFromExternalSource = IsModal;

            SetSelectedAppointment(scheduleItem);
            EditScheduleItem(scheduleItem);

            return true;
        }
    }

    /// <summary>
    /// Opens today in Day mode. After the load it narrows the filter to one staff member. That
    /// filter is not saved to settings, because SelectStaffMember does not persist it.
    /// </summary>
    public async Task OpenTodayForStaffMemberAsync(Guid staffMemberId)
    {
        _isInitialised = true; // Don't load when opened
        _saveUserSettings = false;
        if (ViewMode != SchedulerViewMode.Day)
        {
            _settings.ViewMode = SchedulerViewMode.Day;
            CalculateViewVisibility();
            CalculateActionsVisibility();
        }

        _currentDate = AppContext.Current.GetToday();
        var loadAppointmentsTask = LoadAppointmentsAsync();
        await PresentModalViewAsync(TransitionAnimation.Slide);

        await loadAppointmentsTask;
        // Runs after the load so the rebuild uses fresh caches. It only re-filters, it does not
        // fetch.
        SelectStaffMember(staffMemberId);
    }

    public DateTime CurrentDate
    {
        get => _currentDate;
        set
        {
            // SetProperty reports whether the value changed. Setting the same date does not
            // reload.
            if (SetProperty(ref _currentDate, value))
            {
                // The task is not awaited, so the setter returns at once. Progress shows only
                // through IsLoading.
                LoadAppointmentsAsync(); // Don't wait till it finishes
            }
        }
    }

    /// <summary>
    /// Backed by the persisted settings. Inbox does not load appointments. For other modes the
    /// cached range decides: Day to Week widens the range and fetches, while Week to Day falls
    /// inside the already-loaded weeks and returns without a request.
    /// </summary>
    public SchedulerViewMode ViewMode
    {
        get => _settings.ViewMode;
        set
        {
            if (_settings.ViewMode == value)
            {
                return;
            }

            _settings.ViewMode = value;
            SaveUserSettings();
            if (value != SchedulerViewMode.Inbox)
            {
                LoadAppointmentsAsync(); // Don't wait till it finishes
            }

            CalculateViewVisibility();
            CalculateActionsVisibility();
            RaisePropertyChanged(nameof(ViewMode));
        }
    }

    public string InboxCaption
    {
        get => _inboxCaption;
        set => SetProperty(ref _inboxCaption, value);
    }

    public bool ActionsAreVisible
    {
        get => _actionsAreVisible;
        set => SetProperty(ref _actionsAreVisible, value);
    }

    /// <summary>
    /// Persisted with the other settings. The setter does not rebuild Appointments;
    /// ToggleExternalEvents follows it with UpdateAppointments.
    /// </summary>
    public bool ShowExternalEvents
    {
        get => _settings.ShowExternalEvents;
        set
        {
            if (_settings.ShowExternalEvents == value)
            {
                return;
            }

            _settings.ShowExternalEvents = value;
            SaveUserSettings();
            RaisePropertyChanged(nameof(ShowExternalEvents));
        }
    }

    /// <summary>
    /// Both the system option and the startup data must allow it. Otherwise GetExternalEvents skips
    /// the request and reports success.
    /// </summary>
    public bool IsCalendarIntegrationActive =>
        AppContext.Current.SystemOptions.IsCalendarIntegrationEnabled
        && AppContext.Current.StartUpDataHelper.StartupData.HasCalendarIntegrations;

    /// <summary>
    /// A deferred query, evaluated on each enumeration with the current staff filter. It yields
    /// nothing while ShowExternalEvents is false, even when events are cached.
    /// </summary>
    public IEnumerable<ExternalEvent> ExternalEventsToDisplay => _externalEvents
        .Where(e => _staffMemberIds.Contains(e.StaffMemberId)
                    && e.Visible
                    && ShowExternalEvents);

    /// <summary>
    /// Every settings write in this class except SelectStaff's passes through here. SelectStaff
    /// also checks the flag itself.
    /// </summary>
    private void SaveUserSettings()
    {
        if (_saveUserSettings)
        {
            UserSettingsHelper.SaveSettings(_settings);
        }
    }

    public FastObservableCollection<IAppointment> Appointments => _appointments;
    /// <summary>
    /// A read-only view of the inbox collection that
    /// RefreshUnconfirmedScheduleItemsFromDomainContext rebuilds.
    /// </summary>
    public IEnumerable<ScheduleItemEntity> UnconfirmedScheduleItems => _unconfirmedScheduleItems;

    public bool ScheduleIsVisible
    {
        get => _scheduleIsVisible;
        set => SetProperty(ref _scheduleIsVisible, value);
    }

    public bool InboxIsVisible
    {
        get => _inboxIsVisible;
        set => SetProperty(ref _inboxIsVisible, value);
    }

    public bool InboxEmptyViewIsVisible
    {
        get => _inboxEmptyViewIsVisible;
        set => SetProperty(ref _inboxEmptyViewIsVisible, value);
    }

    public IAppointment SelectedAppointment
    {
        get => _selectedAppointment;
        // Set only through SetSelectedAppointment, which also raises SelectedAppointmentChanged
        // for the UI.
        private set => SetProperty(ref _selectedAppointment, value);
    }

    /// <summary>
    /// Pads the visible period by one unit each side. In Day mode, day D loads from the start of
    /// D-1 to the end of D+1. Any other mode, Inbox included, loads three weeks: if CurrentDate's
    /// week runs W1..W7, the range is from the start of W1-7 to the end of W7+7.
    /// </summary>
    private async Task<bool> LoadAppointmentsAsync(bool forceReload = false)
    {
        DateTime dateFrom, dateTo;

        if (_settings.ViewMode == SchedulerViewMode.Day)
        {
            dateFrom = CurrentDate.AddDays(-1).StartOfDay();
            dateTo = CurrentDate.AddDays(1).EndOfDay();
        }
        else
        {
            dateFrom = DateTimeHelper.GetFirstDayOfWeek(CurrentDate).AddDays(-7).StartOfDay();
            dateTo = DateTimeHelper.GetLastDayOfWeek(CurrentDate).AddDays(7).EndOfDay();
        }

        return await LoadAppointmentsForDateRangeAsync(dateFrom, dateTo, forceReload);
    }

    private async Task<bool> LoadAppointmentsForDateRangeAsync(DateTime dateFrom, DateTime dateTo, bool forceReload = false)
    {
        // A cache hit needs both bounds known and the new range inside the old one. Old range
        // D-1..D+1 with new range D..D+2 is not covered and fetches again. forceReload always
        // fetches.
        if (_currentDateFrom != null && _currentDateFrom <= dateFrom && _currentDateTo != null && _currentDateTo >= dateTo && !forceReload)
        {
            return true;
        }

        // Each StartLoading is matched by the FinishLoading inside the main-thread callback below.
        StartLoading();

        // The range is stored before the requests start, so a call for an inner range made
        // meanwhile returns true immediately.
        _currentDateFrom = dateFrom;
        _currentDateTo = dateTo;

        // Load schedule items and recurring jobs independantly. As one may take significantly longer than the other.
        var getScheduleTasks = new List<Task<bool>> { GetScheduleItems(dateFrom, dateTo), GetExternalEvents(dateFrom, dateTo) };
        // Recurring jobs are fetched only up to dateTo. Occurrences are generated locally from
        // each job's next occurrence.
        if (_featureAccessService.IsRecurringJobsAvailable())
        {
            getScheduleTasks.Add(GetRecurringJobs(dateTo));
        }
        // After ConfigureAwait(false) the rest may run on a pool thread. That is why the
        // Appointments rebuild is explicitly sent back to the main thread.
        await Task.WhenAll(getScheduleTasks).ConfigureAwait(false);
        // True only if every loader returned true. The loaders that succeeded have already merged
        // their data, which still gets displayed.
        var result = getScheduleTasks.All(t => t.Result);

        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            UpdateAppointments();
            FinishLoading();
        });

        return result;
    }

    private void StartLoading()
    {
        lock (_isLoadingCountLock)
        {
            _isLoadingCount++;
        }

        RaisePropertyChanged(nameof(IsLoading));
    }

    private void FinishLoading()
    {
        lock (_isLoadingCountLock)
        {
            _isLoadingCount--;
        }

        RaisePropertyChanged(nameof(IsLoading));
    }

    /// <summary>
    /// Returns false when the response is null. EndLoadingAnalytics is called on both paths.
    /// </summary>
    private async Task<bool> GetScheduleItems(DateTime dateFrom, DateTime dateTo)
    {
        var scheduleItemData = await SchedulerRequests.GetScheduleItems(dateFrom, dateTo);

        if (scheduleItemData == null)
        {
            EndLoadingAnalytics();
            return false;
        }

        scheduleItemData.AttachToDomainContext(MellatraDomainContext.Default);

        lock (_appointmentUpdateLock)
        {
            // Removing then adding under one lock replaces every cached item touching the range.
            // Items wholly outside it are kept from earlier loads.
            RemoveExistingScheduleItemsInDateRange(dateFrom, dateTo);
            _scheduleItems.AddRangeIfNotExists(scheduleItemData.AttachedScheduleItems);
        }

        EndLoadingAnalytics();

        return true;
    }

    /// <summary>
    /// Removes all ScheduleItemEntities that could be updated by the next request.
    /// </summary>
    private void RemoveExistingScheduleItemsInDateRange(DateTime dateFrom, DateTime dateTo)
    {
        // An item matches if it starts in the range, ends in the range or spans it. With range
        // D-1..D+1, an item from D-3 to D+5 matches by the third test, and one ending at D-2 is
        // kept.
        var existingItemsInDateRange = _scheduleItems
            .Where(i =>
                (i.NullableStartDate >= dateFrom && i.NullableStartDate <= dateTo) ||
                (i.NullableEndDate >= dateFrom && i.NullableEndDate <= dateTo) ||
                (i.NullableStartDate < dateFrom && i.NullableEndDate > dateTo))
            .ToList();

        if (existingItemsInDateRange.Any())
        {
            _scheduleItems.RemoveRange(existingItemsInDateRange);
        }
    }

    /// <summary>
    /// Drops cached jobs whose next occurrence falls on or before dateTo and adds the fetched ones.
    /// Jobs that next occur later stay cached. A null response returns false with the cache
    /// unchanged.
    /// </summary>
    private async Task<bool> GetRecurringJobs(DateTime dateTo)
    {
        var recurringJobListData = await SchedulerRequests.GetRecurringJobs(dateTo);

        if (recurringJobListData == null)
        {
            return false;
        }

        recurringJobListData.AttachToDomainContext(MellatraDomainContext.Default);

        lock (_appointmentUpdateLock)
        {
            var existingItemsInDateRange = _recurringJobs
                .Where(i => i.NextOccurrenceOn <= dateTo)
                .ToList();

            if (existingItemsInDateRange.Any())
            {
                _recurringJobs.RemoveRange(existingItemsInDateRange);
            }

            _recurringJobs.AddRangeIfNotExists(recurringJobListData.AttachedRecurringJobs);
        }

        return true;
    }

    private async Task<bool> GetExternalEvents(DateTime dateFrom, DateTime dateTo)
    {
        // Not an error: without calendar integration the load counts as successful and the event
        // cache is left as is.
        if (!IsCalendarIntegrationActive)
        {
            return true;
        }

        var externalEventData = await SchedulerRequests.GetEventsForStaffMembers(dateFrom, dateTo);

        if (externalEventData == null)
        {
            return false;
        }

        lock (_appointmentUpdateLock)
        {
            // Events are not merged by date range like schedule items. The fetched list goes
            // straight into Fill.
            _externalEvents.Fill(externalEventData.Events);
        }

        return true;
    }

    /// <summary>
    /// Rebuilds from the caches at once without a request, because events are fetched whenever
    /// integration is active, whatever this flag says.
    /// </summary>
    public void ToggleExternalEvents()
    {
        ShowExternalEvents = !ShowExternalEvents;
        UpdateAppointments();
  }

    /// <summary>
    /// Order in the result is schedule items, then recurring occurrences, then external events. The
    /// first two are sorted within their group, the events keep their cached order.
    /// </summary>
    private void UpdateAppointments()
    {
        lock (_appointmentUpdateLock)
        {
            var scheduleItemsToDisplay = GetScheduleItemsToDisplay();
            var recurringJobsOccurrencesToDisplay = GetRecurringJobOccurrenceToDisplay();
            var appointmentsToDisplay = new List<IAppointment>();
            appointmentsToDisplay.AddRange(scheduleItemsToDisplay);
            appointmentsToDisplay.AddRange(recurringJobsOccurrencesToDisplay);
            appointmentsToDisplay.AddRange(ExternalEventsToDisplay);

            Appointments.Fill(appointmentsToDisplay);
        }
    }

    private IEnumerable<ScheduleItemEntity> GetScheduleItemsToDisplay()
    {
        // Keeps non-deleted, visible items whose staff member is in the filter or that belong to
        // this view's Job. When Job is null the job test never passes, so only the staff filter
        // applies. Ties on start and end are broken by staff name.
        var scheduleItemsToDisplay = _scheduleItems
            .Where(si => si.EntityState != EntityState.Deleted && (_staffMemberIds.Contains(si.StaffMemberId) || (si.Job != null && si.Job == Job)))
            .Where(si => si.Visible)
            .OrderBy(scheduleItem => scheduleItem.StartTime)
            .ThenBy(scheduleItem => scheduleItem.EndTime)
            .ThenBy(scheduleItem => scheduleItem.StaffMember.FullName);
        return scheduleItemsToDisplay;
    }

    /// <summary>
    /// Deleted jobs are skipped. A job with two filtered staff members yields a separate occurrence
    /// for each of them on every date.
    /// </summary>
    private IEnumerable<RecurringJobOccurrence> GetRecurringJobOccurrenceToDisplay()
    {
        var occurrences = new List<RecurringJobOccurrence>();

        foreach (var recurringJob in _recurringJobs)
        {
            if (recurringJob.EntityState != EntityState.Deleted)
            {
                var recurringJobStaffMembers = recurringJob.RecurringJobStaffMembers
                    .Where(rjs => _staffMemberIds.Contains(rjs.StaffMemberId));

                foreach (var recurringJobStaffMember in recurringJobStaffMembers)
                {
                    GetRecurringJobOccurrences(recurringJob, recurringJobStaffMember, occurrences);
                }
            }
        }

        var occurrencesToDisplay = occurrences
            .OrderBy(jobOccurrences => jobOccurrences.StartTime)
            .ThenBy(jobOccurrences => jobOccurrences.EndTime)
            .ThenBy(jobOccurrences => jobOccurrences.StaffMember.FullName);
        return occurrencesToDisplay;
    }

    private void GetRecurringJobOccurrences(RecurringJobEntity recurringJob, RecurringJobStaffMemberEntity recurringJobStaffMember, List<RecurringJobOccurrence> occurrences)
    {
        // Starts at the job's next occurrence, with no lower bound from the view, so earlier dates
        // before the range are generated too.
        var nextOccurrenceOn = recurringJob.NextOccurrenceOn;

        // StopOn is exclusive and null means open-ended. Example: if CalculateNextOccurrence steps
        // by seven days from D and _currentDateTo is the end of D+13, occurrences are D and D+7,
        // and D+14 ends the loop.
        while (recurringJob.StopOn == null || nextOccurrenceOn < recurringJob.StopOn)
        {
            // Take current view date range to prevent unnecessary calculations (Only to take a new value for _currentDateTo).
            if (_currentDateTo == null || nextOccurrenceOn > _currentDateTo) break;

            // Only add if there isn't a job created from this occurrence.
            if (MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.RecurringJob == recurringJob && j.RecurringJobOccurrence == nextOccurrenceOn) == null)
            {
                var job = new RecurringJobOccurrence(recurringJob, recurringJobStaffMember.StaffMember, nextOccurrenceOn);
                occurrences.Add(job);
            }

            nextOccurrenceOn = RecurringScheduleHelper.CalculateNextOccurrence(recurringJob.RecurringScheduleTypeId, recurringJob.ScheduleInterval, recurringJob.ScheduleOrdinal, nextOccurrenceOn);
        }
    }

    private void SetSelectedAppointment(IAppointment appointment)
    {
        SelectedAppointment = appointment;
        SelectedAppointmentChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Clearing the range makes the next load fetch even if the same dates were loaded before.
    /// </summary>
    private async Task RefreshAppointments()
    {
        _currentDateFrom = null;
        _currentDateTo = null;
        await LoadAppointmentsAsync();
    }

    /// <summary>
    /// Opens the create editor. When exactly one staff member is filtered, that member is
    /// preselected. The returned changes go through EditCallback for every action, but only a
    /// successful Save goes on to the optional customer email and the banner.
    /// </summary>
    public async Task AddNewAsync()
    {
        if (ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone)
        {
            Navigating?.Invoke();
        }

        // The new appointment is prefilled with a staff member only when exactly one is selected.
        // First throws if that id is not among the active staff members.
        var staffMember = _staffMemberIds.Count == 1
            ? MellatraDomainContext.Default.AllActiveStaffMembers.First(sm => sm.Id == _staffMemberIds[0])
            : null;
        var viewModel = new ScheduleItemDetailViewModel(Job, _jobList);
        // CurrentDate prefills the new item's date. The detail view model returns the changes
        // together with the chosen action.
        var (schedulerChanges, action) = await viewModel.AddNewAsync(CurrentDate, staffMember);
        if (await EditCallback(schedulerChanges, action) && action == EditAction.Save)
        {
            var scheduleItem = schedulerChanges.ScheduleItems.FirstOrDefault();
            bool emailSentSuccessfully = false;
            if(scheduleItem?.HasSelectedEmailToSend == true)
            {
                ShowBusyIndicator();
                // The create notification is sent only after the save succeeded. The banner
                // mentions the email only if this call returned true.
                emailSentSuccessfully = await SchedulerRequests.SendCustomerNotification(scheduleItem, CustomerReminderEmailType.Create);
                HideBusyIndicator();
            }
            ShowBanner(emailSentSuccessfully, AppStrings.AppointmentCreated);
        }
    }

    /// <summary>
    /// Synchronous variant for a tapped slot: the slot's start and end prefill the item. The
    /// callback runs later, when the editor closes.
    /// </summary>
    public void AddNew(IAppointment appointment)
    {
        if (ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone)
        {
            Navigating?.Invoke();
        }

        var staffMember = _staffMemberIds.Count == 1
            ? MellatraDomainContext.Default.AllActiveStaffMembers.First(sm => sm.Id == _staffMemberIds[0])
            : null;
        var viewModel = new ScheduleItemDetailViewModel(Job, _jobList);
        var scheduleItem = viewModel.AddNew(appointment.StartTime, appointment.EndTime, staffMember, async (schedulerChanges, action) =>
        {
            var result = await EditCallback(schedulerChanges, action);

            if (action == EditAction.Save && result)
            {
                var scheduleItem = schedulerChanges.ScheduleItems.FirstOrDefault();
                bool emailSentSuccessfully = false;
                if (scheduleItem?.HasSelectedEmailToSend == true)
                {
                    ShowBusyIndicator();
                    emailSentSuccessfully = await SchedulerRequests.SendCustomerNotification(scheduleItem, CustomerReminderEmailType.Create);
                    HideBusyIndicator();
                }
                ShowBanner(emailSentSuccessfully, AppStrings.AppointmentCreated);
            }
        });
        // The unsaved new item is selected straight away, before the editor's callback has saved
        // anything.
        SetSelectedAppointment(scheduleItem);
    }

    public void EditScheduleItem(ScheduleItemEntity scheduleItem)
    {
        if (ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone)
        {
            Navigating?.Invoke();
        }

        var viewModel = new ScheduleItemDetailViewModel(Job, _jobList);
        // Order inside the callback: capture the original, optionally confirm and compose the
        // email, save through EditCallback, then send the customer notification. The reminder text
        // joins the same changes so it is submitted with the item.
        viewModel.Edit(scheduleItem, async (schedulerChanges, action) => 
        { 
            // The pre-edit copy drives the time and staff change flags. With no original the item
            // is compared to itself, and both flags are false unless several items are in the
            // changes.
            var originalScheduleItem = MellatraDomainContext.Default.GetOriginal(scheduleItem) ?? scheduleItem;
            bool emailSentSuccessfully = false;
            var updatedScheduleItem = schedulerChanges?.ScheduleItems.FirstOrDefault();

            if (updatedScheduleItem?.HasSelectedEmailToSend == true)
            {
                switch (action)
                {
                    case EditAction.Save:
                        // Here emailSentSuccessfully means ScheduleUpdateEmailViewModel.SendEmail
                        // succeeded. The customer notification itself is sent only after the save
                        // below.
                        if (await ConfirmAsync(AppStrings.EmailUpdatedAppointmentConfirm, MessageBoxButtons.YesNo))
                        {
                            var emailViewModel = new ScheduleUpdateEmailViewModel(updatedScheduleItem, CustomerReminderEmailType.Update);
                            emailSentSuccessfully = await emailViewModel.SendEmail();

                            if (emailSentSuccessfully)
                            {
                                // The current staff member's first reminder-text entity is reused.
                                // If there is none, a new one is created, added to the domain
                                // context and linked to the staff member before its text is set.
                                var appointmentReminderText = AppContext.Current.StaffMember.AppointmentReminderTexts.FirstOrDefault();
                                if (appointmentReminderText == null)
                                {
                                    appointmentReminderText = new AppointmentReminderTextEntity { Id = Guid.NewGuid() };
                                    MellatraDomainContext.Default.AppointmentReminderTexts.Add(appointmentReminderText);
                                    appointmentReminderText.StaffMember = AppContext.Current.StaffMember;
                                }

                                appointmentReminderText.LastUpdatedText = updatedScheduleItem.OptionalMessage;

                                // Checked so a repeated pass does not add the same entity to the
                                // changes twice.
                                if (!schedulerChanges.AppointmentReminderTexts.Contains(appointmentReminderText))
                                {
                                    schedulerChanges.AppointmentReminderTexts.Add(appointmentReminderText);
                                }
                            }
                        }
                        break;

                    case EditAction.Delete:
                        if (await ConfirmAsync(AppStrings.EmailCancelledAppointmentConfirm, MessageBoxButtons.YesNo))
                        {
                            var emailViewModel = new ScheduleUpdateEmailViewModel(updatedScheduleItem, CustomerReminderEmailType.Delete);

                            if (await emailViewModel.SendEmail())
                            {
                                var appointmentReminderText = AppContext.Current.StaffMember.AppointmentReminderTexts.FirstOrDefault();
                                if (appointmentReminderText == null)
                                {
                                    appointmentReminderText = new AppointmentReminderTextEntity { Id = Guid.NewGuid() };
                                    MellatraDomainContext.Default.AppointmentReminderTexts.Add(appointmentReminderText);
                                    appointmentReminderText.StaffMember = AppContext.Current.StaffMember;
                                }

                                appointmentReminderText.LastDeletedText = updatedScheduleItem.OptionalMessage;

                                if (!schedulerChanges.AppointmentReminderTexts.Contains(appointmentReminderText))
                                {
                                    schedulerChanges.AppointmentReminderTexts.Add(appointmentReminderText);
                                }

                                // Set only when SendEmail succeeds, so a declined confirmation or
                                // a failed send leaves the delete without a notification.
                                emailSentSuccessfully = true;
                            }
                        }
                        break;
                }
            }

            // On a failed save or delete the callback stops before sending any notification or
            // banner.
            if (!await EditCallback(schedulerChanges, action))
            {
                return;
            }

            switch (action)
            {
                case EditAction.Save:
                    if (updatedScheduleItem?.HasSelectedEmailToSend == true)
                    {
                        // A time change compares start and end against the original. A staff
                        // change also counts when the changes hold more than one schedule item.
                        var hasTimeChange = originalScheduleItem.StartTime != updatedScheduleItem.StartTime ||
                                            originalScheduleItem.EndTime != updatedScheduleItem.EndTime;
                        var hasStaffMemberChange = originalScheduleItem.StaffMemberId != updatedScheduleItem.StaffMemberId ||
                                                   schedulerChanges.ScheduleItems.Count > 1;

                        if (emailSentSuccessfully)
                        {
                            ShowBusyIndicator();
                            emailSentSuccessfully = await SchedulerRequests.SendCustomerNotification(
                                updatedScheduleItem, CustomerReminderEmailType.Update, hasTimeChange, hasStaffMemberChange);
                            HideBusyIndicator();
                        }
                    }
                    // The updated banner shows for every successful Save, and notes the email only
                    // when the notification call returned true.
                    ShowBanner(emailSentSuccessfully, AppStrings.AppointmentUpdated);
                    break;

                case EditAction.Delete:
                    if (emailSentSuccessfully)
                    {
                        ShowBusyIndicator();
                        emailSentSuccessfully = await SchedulerRequests.SendCustomerNotification(updatedScheduleItem, CustomerReminderEmailType.Delete);
                        HideBusyIndicator();
                    }
                    ShowBanner(emailSentSuccessfully, AppStrings.AppointmentDeleted);
                    break;

                // Accept and Decline reach this point after EditCallback has only redrawn the
                // schedule and refreshed the inbox. No save runs for them here.
                case EditAction.Accept:
                    AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.AppointmentAcceptedBanner, string.Empty);
                    break;

                case EditAction.Decline:
                    AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.AppointmentDeclinedBanner, string.Empty);
                    break;
            }
        });
    }

    /// <summary>
    /// Same success banner either way. The EmailNotified subtitle appears only when a notification
    /// was sent.
    /// </summary>
    private static void ShowBanner(bool emailSentSuccessfully, string bannerMessage)
    {
        if (emailSentSuccessfully)
        {
            AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, bannerMessage, AppStrings.EmailNotified);
            return;
        }
        AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, bannerMessage, string.Empty);
    }

    /// <summary>
    /// Read-only view of a generated occurrence. There is no callback, so nothing is saved from it.
    /// </summary>
    public void ViewRecurringJobOccurrence(RecurringJobOccurrence recurringJobOccurrence)
    {
        if (ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone)
        {
            Navigating?.Invoke();
        }

        var viewModel = new RecurringJobOccurrenceDetailViewModel();
        viewModel.View(recurringJobOccurrence);
    }

    /// <summary>
    /// Each item is prepared first, which adds it to the display and fixes job staff links. The
    /// enquiry state then changes before the submit.
    /// </summary>
    public async Task<bool> Save(SchedulerChanges schedulerChanges)
    {
        foreach (var scheduleItem in schedulerChanges.ScheduleItems)
        {
            PrepareScheduleItemToSave(scheduleItem, schedulerChanges);
        }

        HandleWrappedActionBeforeSaving();

        return await DoSave(schedulerChanges);
    }

    /// <summary>
    /// Adjusts an item and the related links before saving. New items are shown at once and linked
    /// to their job and task. For existing items the original is compared: a staff change moves the
    /// links, regular staff make the item Accepted, and an owned connected item with changed time
    /// or staff goes back to Unconfirmed.
    /// </summary>
    public void PrepareScheduleItemToSave(ScheduleItemEntity scheduleItem, SchedulerChanges schedulerChanges)
    {
        var job = scheduleItem.Job;
        var jobTask = scheduleItem.JobTask;
        var staffMember = scheduleItem.StaffMember;

        if (scheduleItem.EntityState == EntityState.Added)
        {
            if (scheduleItem.IsConnectedAppointment)
            {
                // A newly created connected appointment always starts as Unconfirmed.
                scheduleItem.Status = ScheduleItemStatus.Unconfirmed;
            }

            Appointments.Add(scheduleItem); // Display Straight away
            // Also cached, so later rebuilds from _scheduleItems keep showing the new item before
            // it is reloaded.
            _scheduleItems.Add(scheduleItem);

            if (job != null)
            {
                AddJobStaffMemberIfNoneExist(schedulerChanges, job, staffMember);
            }

            if (jobTask != null)
            {
                AddJobTaskStaffMemberIfNoneExist(schedulerChanges, jobTask, staffMember);
            }
        }
        else
        {
            // A null original, meaning nothing to compare, leaves the item's status and links
            // untouched.
            var oldScheduleItem = MellatraDomainContext.Default.GetOriginal(scheduleItem);
            if (oldScheduleItem != null)
            {
                // Assumes the original staff id is still in StaffMembers; First throws if it is
                // not.
                var oldStaffMember = MellatraDomainContext.Default.StaffMembers.First(sm => sm.Id == oldScheduleItem.StaffMemberId);
                if (oldStaffMember != staffMember)
                {
                    StaffMemberChanged(schedulerChanges, job, jobTask, oldStaffMember, staffMember);
                }

                // Reassigning to a regular staff member makes the item Accepted and clears both
                // connection ids.
                if (staffMember.IsRegularStaffMember)
                {
                    scheduleItem.Status = ScheduleItemStatus.Accepted;
                    scheduleItem.ConnectedCompanyId = null;
                    scheduleItem.ConnectedScheduleItemId = null;
                }

                // Runs after the regular-staff step, so for an owned connected item a time or
                // staff change ends as Unconfirmed.
                if (scheduleItem.IsConnectedAppointment && scheduleItem.IsOwner)
                {
                    if (oldScheduleItem.StartTime != scheduleItem.StartTime
                     || oldScheduleItem.EndTime != scheduleItem.EndTime)
                    {
                        scheduleItem.Status = ScheduleItemStatus.Unconfirmed;
                    }

                    if (oldStaffMember != staffMember)
                    {
                        scheduleItem.Status = ScheduleItemStatus.Unconfirmed;
                    }
                }
            }
        }
    }

    /// <summary>
    /// This method gives us freedom for introducing user confirmations. Safe it into the db is an expensive operation,
    /// and should only trigger when all the conditions are met.
    /// </summary>
    public async Task<bool> Save(ScheduleItemEntity scheduleItem)
    {
        // Single-item path that builds its own changes. Unlike the editor callback, the
        // notification always reports a time change and no staff change.
        var schedulerChanges = new SchedulerChanges(scheduleItem);
        PrepareScheduleItemToSave(scheduleItem, schedulerChanges);

        var emailSentSuccessfully = false;
        // An email is offered only if the item was modified and the user chose to send one.
        if (scheduleItem.EntityState != EntityState.Unchanged && scheduleItem.HasSelectedEmailToSend)
        {
            if (await ConfirmAsync(AppStrings.EmailUpdatedAppointmentConfirm, MessageBoxButtons.YesNo))
            {
                var viewModel = new ScheduleUpdateEmailViewModel(scheduleItem, CustomerReminderEmailType.Update);
                emailSentSuccessfully = await viewModel.SendEmail();

                if (emailSentSuccessfully)
                {
                    var appointmentReminderText = AppContext.Current.StaffMember.AppointmentReminderTexts.FirstOrDefault();
                    if (appointmentReminderText == null)
                    {
                        appointmentReminderText = new AppointmentReminderTextEntity { Id = Guid.NewGuid() };
                        MellatraDomainContext.Default.AppointmentReminderTexts.Add(appointmentReminderText);
                        appointmentReminderText.StaffMember = AppContext.Current.StaffMember;
                    }

                    appointmentReminderText.LastUpdatedText = scheduleItem.OptionalMessage;

                    if (!schedulerChanges.AppointmentReminderTexts.Contains(appointmentReminderText))
                    {
                        schedulerChanges.AppointmentReminderTexts.Add(appointmentReminderText);
                    }
                }
            }
        }

        // On a failed submit no notification or banner is shown.
        if (!await DoSave(schedulerChanges))
        {
            return false;
        }

        if (emailSentSuccessfully)
        {
            ShowBusyIndicator();
            emailSentSuccessfully = await SchedulerRequests.SendCustomerNotification(
                scheduleItem, CustomerReminderEmailType.Update, true, false);
            HideBusyIndicator();
        }

        ShowBanner(emailSentSuccessfully, AppStrings.AppointmentUpdated);
        return true;
    }

    /// <summary>
    /// Reverting leaves the collection's membership as it is. RaiseCollectionChanged makes bound
    /// views redraw the reverted values.
    /// </summary>
    public void Cancel(SchedulerChanges schedulerChanges)
    {
        MellatraDomainContext.Default.RevertEntities(schedulerChanges.GetUnsavedEntities());
        Appointments.RaiseCollectionChanged();
    }

    /// <summary>
    /// Soft-deletes the first item in the changes; an empty change set returns true without saving.
    /// The item is hidden and cancelled if owned, its subcontractor records are queued for removal,
    /// it leaves the display, and unneeded job staff links are removed before submitting.
    /// </summary>
    public async Task<bool> Delete(SchedulerChanges schedulerChanges)
    {
        if (!schedulerChanges.ScheduleItems.Any())
        {
            return true;
        }

        var scheduleItem = schedulerChanges.ScheduleItems.First();
        var job = scheduleItem.Job;
        var jobTask = scheduleItem.JobTask;
        var staffMember = scheduleItem.StaffMember;

        // Hiding it first means the VisibleScheduleItems checks in the Delete*IfNotRequired calls
        // below no longer count this item, and after a successful save AfterSaveScheduleItems
        // removes it.
        scheduleItem.Visible = false;

        if (scheduleItem.IsOwner)
        {
            scheduleItem.Status = ScheduleItemStatus.Cancelled;
        }

        try
        {
            // Detach related subcontractor records
            foreach (var scheduleItemSubContractor in scheduleItem.ScheduleItemSubContractors)
            {
                // Added to the changes before removal so GetUnsavedEntities includes them in the
                // submit.
                schedulerChanges.ScheduleItemSubContractors.Add(scheduleItemSubContractor);
            }

            MellatraDomainContext.Default.ScheduleItemSubContractors.RemoveAll(scheduleItem.ScheduleItemSubContractors);
        }
        catch (Exception e)
        {
            // Attaches domain-context and entity state to the exception for diagnostics, then
            // rethrows it unchanged.
            e.Data.Add("MellatraDomainContext.HasEntities", $"{MellatraDomainContext.Default.HasEntities}");
            e.Data.Add("MellatraDomainContext.HasNullEntities", $"{MellatraDomainContext.Default.HasNullEntities}");
            e.Data.Add("MellatraDomainContext.Contains(scheduleItem)", $"{MellatraDomainContext.Default.ScheduleItems.ContainsEntityWithEntityKey(scheduleItem.EntityKey)}");
            e.Data.Add("scheduleItem.EntityState", $"{scheduleItem.EntityState}");
            e.Data.Add("scheduleItem.DomainContext", (scheduleItem.DomainContext == null) ? "null" : "not null");
            e.Data.Add("scheduleItem.PropertyChanged", (scheduleItem.HasPossibleBindings) ? "bound" : "not bound");
            throw;
        }

        // Remove Straight away
        Appointments.Remove(scheduleItem);

        if (jobTask != null)
        {
            DeleteJobTaskStaffMemberIfNotRequired(schedulerChanges, jobTask, staffMember);
        }

        if (job != null)
        {
            DeleteJobStaffMemberIfNotRequired(schedulerChanges, job, staffMember);
        }

        return await DoSave(schedulerChanges);
    }

    /// <summary>
    /// GetUnsavedEntities is taken once, so the entities submitted and those cleaned up afterwards
    /// are the same set. HandleSaveResult runs whether or not the submit succeeded.
    /// </summary>
    private async Task<bool> DoSave(SchedulerChanges schedulerChanges)
    {
        var entitiesToSave = schedulerChanges.GetUnsavedEntities();
        var result = await MellatraDomainContext.Default.SubmitChanges(entitiesToSave);

        if (result)
        {
            AfterSaveScheduleItems(entitiesToSave);
            HandleWrappedActionAfterSaving();
        }

        HandleSaveResult(result, schedulerChanges);

        return result;
    }

    /// <summary>
    /// Items hidden by Delete are removed from the domain context only after the server has
    /// accepted the save.
    /// </summary>
    private void AfterSaveScheduleItems(IEnumerable<Entity> entities)
    {
        var scheduleItemsToRemove = entities.OfType<ScheduleItemEntity>().Where(sc => !sc.Visible);

        MellatraDomainContext.Default.ScheduleItems.RemoveAll(scheduleItemsToRemove);
        MellatraDomainContext.Default.CommitEntities(scheduleItemsToRemove);
    }

    /// <summary>
    /// On success every item refreshes its job's captions, and the schedule and inbox are refreshed
    /// once per item. On failure the first item carrying a conflict triggers conflict handling and
    /// the loop ends. A failure without a conflict does nothing here.
    /// </summary>
    private void HandleSaveResult(bool result, SchedulerChanges schedulerChanges)
    {
        foreach (var scheduleItem in schedulerChanges.ScheduleItems)
        {
            var job = scheduleItem.Job;
            if (result)
            {
                if (job != null)
                {
                    job.RaiseAppointmentCaptionChanged();
                    job.RaiseScheduleItemsChanged();
                }

                Appointments.RaiseCollectionChanged();

                RefreshUnconfirmedScheduleItemsFromDomainContext();
            }
            else if (scheduleItem.EntityConflict != null)
            {
                var isDeleted = scheduleItem.EntityConflict.IsDeleted;
                HandleUpdateConflict(isDeleted, schedulerChanges);
                return;
            }
        }
    }

    /// <summary>
    /// Sends each editor action to Save, Cancel or Delete. Cancel, Accept and Decline always report
    /// success. Accept and Decline only redraw and refresh the inbox. A modal opened from an
    /// external source closes after any action, even a failed one.
    /// </summary>
    private async Task<bool> EditCallback(SchedulerChanges schedulerChanges, EditAction action)
    {
        var result = false;
        switch (action)
        {
            case EditAction.Save:
                result = await Save(schedulerChanges);
                break;

            case EditAction.Cancel:
                Cancel(schedulerChanges);
                result = true;
                break;

            case EditAction.Delete:
                result = await Delete(schedulerChanges);
                break;
            
            case EditAction.Accept:
            case EditAction.Decline:
                Appointments.RaiseCollectionChanged();

                RefreshUnconfirmedScheduleItemsFromDomainContext();

                result = true;
                break;
        }

        if (_appointmentModalFromExternalSource)
        {
            _appointmentModalFromExternalSource = false;
            await CloseViewAsync(TransitionAnimation.Slide);
        }

        return result;
    }

    private void AddJobStaffMemberIfNoneExist(SchedulerChanges schedulerChanges, JobEntity job, StaffMemberEntity staffMember)
    {
        // Connection or partner staff get no job staff link, and the job status is not updated for
        // them.
        if (!staffMember.IsRegularStaffMember)
            return;

        if (!job.JobStaffMembers.Any(jsm => jsm.StaffMember == staffMember))
        {
            var jobStaffMember = new JobStaffMemberEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobStaffMembers.Add(jobStaffMember);

            schedulerChanges.JobStaffMembers.Add(jobStaffMember);

            jobStaffMember.Job = job;
            jobStaffMember.StaffMember = staffMember;
            jobStaffMember.IsNew = true;

            job.RaiseIsNewChanged();
            job.RaiseStaffCaptionChanged();
        }

        // Runs even when the link already existed. A job that becomes dirty is queued in the
        // changes once.
        job.UpdateJobStatusForAssignedOrScheduled();

        if (job.IsDirty && !schedulerChanges.Jobs.Contains(job))
        {
            schedulerChanges.Jobs.Add(job);
        }
    }

    /// <summary>
    /// Removes the link only when the staff member has no visible schedule item on the job and no
    /// task link on any of its tasks. For example, a second visible appointment for the same person
    /// keeps the link.
    /// </summary>
    private void DeleteJobStaffMemberIfNotRequired(SchedulerChanges schedulerChanges, JobEntity job, StaffMemberEntity staffMember)
    {
        if (!job.VisibleScheduleItems.Any(si => si.StaffMember == staffMember)
            && !job.JobTasks.SelectMany(jt => jt.JobTaskStaffMembers).Any(jtsm => jtsm.StaffMember == staffMember))
        {
            var jobStaffMember = job.JobStaffMembers.FirstOrDefault(jsm => jsm.StaffMember == staffMember);
            
            if (jobStaffMember == null)
            {
                return;
            }

            MellatraDomainContext.Default.JobStaffMembers.Remove(jobStaffMember);
            schedulerChanges.JobStaffMembers.Add(jobStaffMember);

            job.UpdateJobStatusForAssignedOrScheduled();

            if (job.IsDirty && !schedulerChanges.Jobs.Contains(job))
            {
                schedulerChanges.Jobs.Add(job);
            }

            job.RaiseStaffCaptionChanged();
        }
    }

    private void AddJobTaskStaffMemberIfNoneExist(SchedulerChanges schedulerChanges, JobTaskEntity jobTask, StaffMemberEntity staffMember)
    {
        // Same rule as for job links: only regular staff get a task link.
        if (!staffMember.IsRegularStaffMember)
            return;

        if (!jobTask.JobTaskStaffMembers.Any(jtsm => jtsm.StaffMember == staffMember))
        {
            var jobTaskStaffMember = new JobTaskStaffMemberEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTaskStaffMembers.Add(jobTaskStaffMember);

            schedulerChanges.JobTaskStaffMembers.Add(jobTaskStaffMember);

            jobTaskStaffMember.JobTask = jobTask;
            jobTaskStaffMember.Job = jobTask.Job;
            jobTaskStaffMember.StaffMember = staffMember;
            jobTask.RaiseStaffCaptionChanged();
        }
    }

    private void DeleteJobTaskStaffMemberIfNotRequired(SchedulerChanges schedulerChanges, JobTaskEntity jobTask, StaffMemberEntity staffMember)
    {
        // Only visible schedule items on the task count, so an item Delete has just hidden no
        // longer keeps the link.
        if (!jobTask.VisibleScheduleItems.Any(jtsm => jtsm.StaffMember == staffMember))
        {
            var jobTaskStaffMember = jobTask.JobTaskStaffMembers.FirstOrDefault(jtsm => jtsm.StaffMember == staffMember);

            if (jobTaskStaffMember == null)
            {
                return;
            }

            MellatraDomainContext.Default.JobTaskStaffMembers.Remove(jobTaskStaffMember);
            schedulerChanges.JobTaskStaffMembers.Add(jobTaskStaffMember);

            jobTask.RaiseStaffCaptionChanged();
        }
    }

    /// <summary>
    /// Old links are pruned before new ones are added, so an item that moves between staff members
    /// leaves at most the new member's links.
    /// </summary>
    private void StaffMemberChanged(SchedulerChanges schedulerChanges, JobEntity job, JobTaskEntity jobTask, StaffMemberEntity oldStaffMember, StaffMemberEntity newStaffMember)
    {
        if (jobTask != null && oldStaffMember != null)
        {
            DeleteJobTaskStaffMemberIfNotRequired(schedulerChanges, jobTask, oldStaffMember);
        }

        if (job != null && oldStaffMember != null)
        {
            DeleteJobStaffMemberIfNotRequired(schedulerChanges, job, oldStaffMember);
        }

        if (job != null)
        {
            AddJobStaffMemberIfNoneExist(schedulerChanges, job, newStaffMember);
        }

        if (jobTask != null)
        {
            AddJobTaskStaffMemberIfNoneExist(schedulerChanges, jobTask, newStaffMember);
        }
    }

    /// <summary>
    /// Discards the local edits and reloads the whole current range, ignoring the cached range. It
    /// alerts with a deleted or an updated message depending on the conflict. It is async void, so
    /// HandleSaveResult returns before the reload ends.
    /// </summary>
    private async void HandleUpdateConflict(bool isDeleted, SchedulerChanges schedulerChanges)
    {
        MellatraDomainContext.Default.RevertEntities(schedulerChanges.GetUnsavedEntities());

        var message = isDeleted ? string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Appointment)
                                : string.Format(AppStrings.UpdateConflictError, AppStrings.Appointment);

        await RefreshAppointments();
        Alert(message);
    }

    public void SelectStaff()
    {
        var selectStaffVM = new SelectStaffAndConnectionsViewModel(CurrentWorkspace);
        selectStaffVM.AllowSelectNone = false;
        selectStaffVM.AllowAddNew = false;
        selectStaffVM.AllowBack = false;

        var availableStaffMembers = _featureAccessService.IsConnectionSchedulingAvailable()
            ? MellatraDomainContext.Default.AllActiveStaffMembers.OrderBy(a => a.FullName).ToList()
            : MellatraDomainContext.Default.ActiveStaffMembers.ToList();

        // Preselects the filtered staff who are still in the available list. Ids of staff no
        // longer available drop out when the selection is confirmed.
        var selectedStaffMembers = availableStaffMembers.Where(sm => _staffMemberIds.Contains(sm.Id)).ToList();

        selectStaffVM.BeginSelectItems(() => availableStaffMembers,
                                       selectedStaffMembers,
                                       _featureAccessService.IsConnectionSchedulingAvailable()
                                           ? AppStrings.StaffAndConnections
                                           : AppStrings.Staff,
                                           nameof(StaffMemberEntity.FullName), newSelectedStaffMembers =>
        {
            // The confirmation callback replaces the filter. For dispatchers in the general view
            // it saves the complement as hidden: with A, B and C available and only A chosen, B
            // and C are stored as hidden.
            _staffMemberIds = newSelectedStaffMembers.Select(sm => sm.Id).ToList();
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs && _saveUserSettings)
            {
                _settings.HiddenStaffMembers = availableStaffMembers.Select(sm => sm.Id).Where(id => !_staffMemberIds.Contains(id)).ToArray();
                UserSettingsHelper.SaveSettings(_settings);
            }

            // Re-filters the cached data. Items of staff members that were not loaded before are
            // not fetched here.
            UpdateAppointments();
        });

        SendAnalyticsEvent(new AnalyticsEvent { Category = "Scheduler", Label = "FilterStaff", Action = "Click" });
    }

    /// <summary>
    /// Replaces the filter with one id and redraws. It is never saved to settings.
    /// </summary>
    public void SelectStaffMember(Guid staffMemberId)
    {
        _staffMemberIds = new List<Guid> { staffMemberId };
        UpdateAppointments();
    }

    public void SelectStaffMember(StaffMemberEntity staffMember)
    {
        SelectStaffMember(staffMember.Id);
    }

    protected override void OnShowView()
    {
        base.OnShowView();
        // Redraws from the caches each time the view appears, without a request.
        UpdateAppointments();
        ServiceManager.DeviceService.UnlockOrientation();
    }

    #region IActionableHolder

    public IActionable WrappedAction { get; set; }
    public object BeforeSavingContext { get; set; }

    /// <summary>
    /// Hidden only on non-phone devices inside a job-specific scheduler.
    /// </summary>
    public bool ShouldShowFab => Job == null || ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone;

    public ICommand ViewSchedulerCommand { get; set; }

    /// <summary>
    /// For a wrapped schedule-appointment action on an enquiry, stores the current state id and
    /// marks the enquiry Scheduled before submitting.
    /// </summary>
    public void HandleWrappedActionBeforeSaving()
    {
        if (WrappedAction == null)
        {
            return;
        }

        if (WrappedAction.RelatedAction == EntityRelatedActions.ScheduleAppointment)
        {
            if (WrappedAction.Entity is EnquiryEntity enquiry)
            {
                BeforeSavingContext = enquiry.StateId;
                enquiry.StateId = DefaultEnquiryStateIds.Scheduled;
            }
        }
    }

    /// <summary>
    /// Runs only after a successful submit. It passes the stored previous state id so the enquiry
    /// badge count can be adjusted.
    /// </summary>
    public void HandleWrappedActionAfterSaving()
    {
        if (WrappedAction == null)
        {
            return;
        }

        if (WrappedAction.RelatedAction == EntityRelatedActions.ScheduleAppointment)
        {
            if (WrappedAction.Entity is EnquiryEntity enquiry)
            {
                if (BeforeSavingContext is Guid guid)
                {
                    EnquiryNavBadgeManager.UpdateBadgeNumber(guid, enquiry);
                }
            }
        }
    }

    public void HandleWrappedActionAfterLoading()
    {
        // Does nothing
    }

    public void HandleWrappedActionBeforeLoading()
    {
        // Does nothing
    }

    /// <summary>
    /// Refreshes to today: the field is set and the change raised by hand, which avoids the
    /// setter's un-awaited load. It forces a reload, then refreshes the inbox. The inbox switch can
    /// still happen only while the app-wide first-load flag is set.
    /// </summary>
    public async Task RefreshStateAsync()
    {
        IsLoading = true;
        try
        {
            _currentDate = AppContext.Current.GetToday();
            RaisePropertyChanged(nameof(CurrentDate));

            await LoadAppointmentsAsync(forceReload: true);

            await LoadUnconfirmedScheduleItems();
            SetViewToInboxIfRequired();
        }
        finally
        {
            IsLoading = false;
        }
    }

    #endregion
}
