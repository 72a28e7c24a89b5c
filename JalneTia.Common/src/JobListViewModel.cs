/*
 * Shows a paged list of jobs for a preset tab (JobListFilter) or for a custom filter set. The
 * preset lives in user settings, and SetJobFiltersFromJobListFilter translates it into the
 * JobFilters passed to JobRequests.GetJobs. RefreshJobsAsync resets to page 0 and replaces Jobs,
 * while GetMoreJobsAsync appends the next page. Both go through GetJobs and LoadJobs, which share
 * _pageIndex and update IsLoadMoreVisible. ShowJobFiltersAsync lets JobFiltersViewModel edit a
 * clone of the filters and awaits its callback before adopting them. The file also holds the
 * settings type and the fetch result type.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

public class JobListViewModel : BaseMenuViewModel
{
    private readonly IFeatureAccessService _featureAccessService;
    private readonly IRolePermissionService _rolePermissionService;
    private bool _isLoadMoreVisible;
    /// <summary>
    /// Zero-based page sent with each request. RefreshJobsAsync resets it, GetMoreJobsAsync
    /// advances it, and LoadJobs reads it to decide whether more pages remain.
    /// </summary>
    private int _pageIndex;
    private string _searchQuery;
    private object _selectedJobId;
    
    /// <summary>
    /// The filter set used by every fetch. A preset choice overwrites its fields, and an accepted
    /// filter dialog replaces the object entirely.
    /// </summary>
    private JobFilters _jobFilters = new JobFilters();
    /// <summary>
    /// Only GetJobsByFilterAsync saves these settings back. Filter changes made by the Filter
    /// setter, SetDefaultSelectedTab or LoadDefaultDataAndAddNewJob stay in memory until that save.
    /// </summary>
    private readonly JobListViewModelSettings _settings = UserSettingsHelper.LoadSettings<JobListViewModelSettings>();
    
    public FastObservableCollection<JobEntity> Jobs { get; } = new FastObservableCollection<JobEntity>();

    public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

    public object SelectedJobId
    {
        get => _selectedJobId;
        set => SetProperty(ref _selectedJobId, value, "SelectedJobId");
    }

    public JobListFilter Filter
    {
        get
        {
            return _settings.Filter;
        }
        set
        {
            // Setting this neither rebuilds _jobFilters nor fetches jobs; GetJobsByFilterAsync
            // does both.
            if (_settings.Filter != value)
            {
                _settings.Filter = value;
                RaisePropertyChanged("Filter");
            }
        }
    }

    public string SearchText
    {
        get
        {
            return _searchQuery;
        }
        set
        {
            // The text is only stored here and is sent with the next fetch.
            SetProperty(ref _searchQuery, value, "SearchText");
        }
    }

    /// <summary>
    /// GetJobs requests pages of this size and LoadJobs counts pages by it, so the page requests
    /// and the load-more check stay in step.
    /// </summary>
    public int PageSize => 20;

    public bool IsLoadMoreVisible
    {
        get
        {
            return _isLoadMoreVisible;
        }
        private set
        {
            SetProperty(ref _isLoadMoreVisible, value, "IsLoadMoreVisible");
        }
    }

    /// <summary>
    /// With PageSize 20, the number 20 is formatted into the ShowNextJobs text.
    /// </summary>
    public string LoadMoreText => string.Format(AppStrings.ShowNextJobs, PageSize);

    public string JobHelpLink => SupportHelper.PageLinks.JobList;

    public bool UserCanDispatchJobs => AppContext.Current.StaffMember.Role.CanDispatchJobs;

    [Obsolete]
    public JobListViewModel(IWorkspace workspace)
        : base(workspace)
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        _rolePermissionService = AppContext.GetService<IRolePermissionService>();
    }

    public JobListViewModel(IFeatureAccessService featureAccessService, IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService, IRolePermissionService rolePermissionService)
        : base(pageNavigationService)
    {
        _featureAccessService = featureAccessService;
        _rolePermissionService = rolePermissionService;
    }

    public void SetDefaultSelectedTab()
    {
        // The order matters. A nonzero new-job badge first switches to MyNew. A user who cannot
        // dispatch is then moved from AllActive or All to MyActive, which MyNew passes unchanged.
        // The filters are rebuilt last from the result.
        if (ServiceManager.UserInterfaceService.NewJobBadgeNumber != 0)
        {
            _settings.Filter = JobListFilter.MyNew;
            RaisePropertyChanged("Filter");
        }
        if (!AppContext.Current.StaffMember.Role.CanDispatchJobs && (_settings.Filter == JobListFilter.AllActive || _settings.Filter == JobListFilter.All))
        {
            _settings.Filter = JobListFilter.MyActive;
            RaisePropertyChanged("Filter");
        }
        SetJobFiltersFromJobListFilter(_settings.Filter);
    }

    protected override async void OnLoadDefaultData()
    {
        SetDefaultSelectedTab();
        await RefreshJobsAsync();
    }

    public async void LoadDefaultDataAndAddNewJob()
    {
        // This runs the same dispatch check as SetDefaultSelectedTab, without the badge step. The
        // new-job form opens only after a successful refresh.
        if (!AppContext.Current.StaffMember.Role.CanDispatchJobs && (_settings.Filter == JobListFilter.AllActive || _settings.Filter == JobListFilter.All))
        {
            _settings.Filter = JobListFilter.MyActive;
            RaisePropertyChanged("Filter");
        }
        SetJobFiltersFromJobListFilter(_settings.Filter);
        if ((await RefreshJobsAsync()).Success)
        {
            await AddNewJob();
        }
    }

    [Obsolete]
    public virtual async Task EditJob(JobEntity job)
    {
        Navigating?.Invoke();
        JobDetailViewModel viewModel = new JobDetailViewModel(Workspace, Jobs);
        await viewModel.Edit(job, recalculateTax: true);
    }

    [Obsolete]
    public virtual async Task AddNewJob()
    {
        if (AlertIfCurrentCompanySubscriptionOverdue())
        {
            return;
        }
        JobDetailViewModel viewModel = new JobDetailViewModel(Workspace, Jobs);
        await viewModel.AddNew();
    }

    public virtual bool CanChangeSelectedJob()
    {
        return true;
    }

    public async void GetJobsByFilter(JobListFilter filter)
    {
        await GetJobsByFilterAsync(filter);
    }

    public async Task GetJobsByFilterAsync(JobListFilter filter)
    {
        // The choice is saved and the filters rebuilt before the refresh, so the fetch uses the
        // new preset. This overwrites the status, date, assignee, both type filters, the new-jobs
        // flag and the sort, replacing any values chosen in the filter dialog.
        _settings.Filter = filter;
        UserSettingsHelper.SaveSettings(_settings);
        SetJobFiltersFromJobListFilter(filter);
        RaisePropertyChanged("Filter");
        await RefreshJobsAsync();
    }

    /// <summary>
    /// Advances the page before fetching; a failed fetch steps the index back.
    /// </summary>
    public async Task<GetJobResult> GetMoreJobsAsync()
    {
        // Example: after page 0, the index becomes 1. If the fetch fails it returns to 0, so the
        // next call asks for page 1 again.
        _pageIndex++;
        GetJobResult getJobResult = await GetJobs(clear: false, showPageLoading: false);
        if (!getJobResult.Success)
        {
            _pageIndex--;
        }
        return getJobResult;
    }

    public async Task<GetJobResult> RefreshJobsAsync()
    {
        _pageIndex = 0;
        GetJobResult getJobResult = await GetJobs(clear: true);
        // The base GetJobs always returns a result, so null can only come from an override.
        if (getJobResult != null)
        {
            UpdateBadgeCounts(getJobResult);
        }
        return getJobResult;
    }

    private void UpdateBadgeCounts(GetJobResult result)
    {
        if (_settings.Filter == JobListFilter.MyNew)
        {
            // Uses TotalJobs rather than the page count, so the badge counts every matching job. A
            // failed fetch reports 0, which clears the badge.
            ServiceManager.UserInterfaceService.NewJobBadgeNumber = result.TotalJobs;
        }
    }

    public async Task<bool> ShowJobFiltersAsync()
    {
        // The dialog edits this clone, so cancelling leaves _jobFilters untouched. The clone is
        // adopted only when the result is true.
        JobFilters jobFiltersViewModel = _jobFilters.Clone();
        TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();
        JobFiltersViewModel jobFilters = new JobFiltersViewModel();
        jobFilters.Edit(jobFiltersViewModel, delegate(bool a)
        {
            // TrySetResult ignores any later calls, so only the first callback result counts.
            taskSource.TrySetResult(a);
        });
        bool result = await taskSource.Task;
        if (result)
        {
            _jobFilters = jobFiltersViewModel;
            await RefreshJobsAsync();
        }
        // The analytics event is sent whether the dialog was accepted or cancelled.
        SendAnalyticsEvent(new AnalyticsEvent
        {
            Category = "JobList",
            Label = "Filter_Jobs",
            Action = "Click"
        });
        return result;
    }

    protected virtual async Task<GetJobResult> GetJobs(bool clear, bool showPageLoading = true)
    {
        if (showPageLoading)
        {
            IsLoading = true;
        }
        // A null response counts as failure: Jobs stays unchanged and the result reports Success
        // false with zero counts.
        JobListData jobListData = await JobRequests.GetJobs(_jobFilters, _searchQuery, _pageIndex, PageSize);
        if (jobListData != null)
        {
            LoadJobs(jobListData, clear);
        }
        if (showPageLoading)
        {
            IsLoading = false;
        }
        // EndLoadingAnalytics runs whether or not the fetch succeeded.
        EndLoadingAnalytics();
        return new GetJobResult
        {
            Success = (jobListData != null),
            NumberOfRetrievedJobs = (jobListData?.Jobs?.Count() ?? 0),
            TotalJobs = (jobListData?.TotalJobs ?? 0)
        };
    }

    private void LoadJobs(JobListData jobListData, bool clear)
    {
        // The page is attached to the default domain context before its jobs reach the collection.
        jobListData.AttachToDomainContext(MellatraDomainContext.Default);
        if (clear)
        {
            Jobs.Fill(jobListData.AttachedJobs);
        }
        else
        {
            foreach (JobEntity attachedJob in jobListData.AttachedJobs)
            {
                Jobs.Add(attachedJob);
            }
        }
        // Decimal division keeps the fraction for Ceiling. Example: TotalJobs 45 gives 3 pages, so
        // load-more shows at index 0 or 1 and hides at index 2. TotalJobs 0 gives 0 pages, and 0 <
        // -1 keeps it hidden.
        int pageCount = (int)Math.Ceiling((decimal)jobListData.TotalJobs / PageSize);
        IsLoadMoreVisible = _pageIndex < pageCount - 1;
        // Caption dates are rewritten on every job in the list, not only the newly added ones.
        UpdateJobsAppointmentTimeCaptionDate();
    }

    private void SetJobFiltersFromJobListFilter(JobListFilter filter)
    {
        // MyNew differs from MyActive only by NewJobsFilter true. MyToday uses the Today date
        // filter and sort id 3, while the other presets use sort id 2. Any other value leaves
        // _jobFilters unchanged.
        switch (filter)
        {
            case JobListFilter.MyNew:
                _jobFilters.JobStatusFilter = JobStatusFilter.ActiveJobs;
                _jobFilters.JobDateFilter = JobDateFilter.ScheduledAnytime;
                _jobFilters.JobAssignedToFilter = JobAssignedToFilter.MyJobs;
                _jobFilters.JobTypeFilter = JobTypeFilter.AllJobTypes;
                _jobFilters.JobType2Filter = JobType2Filter.AllJobType2s;
                _jobFilters.NewJobsFilter = true;
                _jobFilters.JobListSort = JobListSort.FromId(2);
                break;
            case JobListFilter.MyActive:
                _jobFilters.JobStatusFilter = JobStatusFilter.ActiveJobs;
                _jobFilters.JobDateFilter = JobDateFilter.ScheduledAnytime;
                _jobFilters.JobAssignedToFilter = JobAssignedToFilter.MyJobs;
                _jobFilters.JobTypeFilter = JobTypeFilter.AllJobTypes;
                _jobFilters.JobType2Filter = JobType2Filter.AllJobType2s;
                _jobFilters.NewJobsFilter = false;
                _jobFilters.JobListSort = JobListSort.FromId(2);
                break;
            case JobListFilter.MyToday:
                _jobFilters.JobStatusFilter = JobStatusFilter.ActiveJobs;
                _jobFilters.JobDateFilter = JobDateFilter.Today;
                _jobFilters.JobAssignedToFilter = JobAssignedToFilter.MyJobs;
                _jobFilters.JobTypeFilter = JobTypeFilter.AllJobTypes;
                _jobFilters.JobType2Filter = JobType2Filter.AllJobType2s;
                _jobFilters.NewJobsFilter = false;
                _jobFilters.JobListSort = JobListSort.FromId(3);
                break;
            case JobListFilter.AllActive:
                _jobFilters.JobStatusFilter = JobStatusFilter.ActiveJobs;
                _jobFilters.JobDateFilter = JobDateFilter.ScheduledAnytime;
                _jobFilters.JobAssignedToFilter = JobAssignedToFilter.AssignedToAnyone;
                _jobFilters.JobTypeFilter = JobTypeFilter.AllJobTypes;
                _jobFilters.JobType2Filter = JobType2Filter.AllJobType2s;
                _jobFilters.NewJobsFilter = false;
                _jobFilters.JobListSort = JobListSort.FromId(2);
                break;
            case JobListFilter.All:
                _jobFilters.JobStatusFilter = JobStatusFilter.AllJobs;
                _jobFilters.JobDateFilter = JobDateFilter.ScheduledAnytime;
                _jobFilters.JobAssignedToFilter = JobAssignedToFilter.AssignedToAnyone;
                _jobFilters.JobTypeFilter = JobTypeFilter.AllJobTypes;
                _jobFilters.JobType2Filter = JobType2Filter.AllJobType2s;
                _jobFilters.NewJobsFilter = false;
                _jobFilters.JobListSort = JobListSort.FromId(2);
                break;
        }
    }

    private void UpdateJobsAppointmentTimeCaptionDate()
    {
        DateTime? appointmentCaptionDateFrom = null;
        DateTime? appointmentCaptionDateTo = null;
        // Only MyToday gets a caption range covering today; every other preset sets both bounds to
        // null.
        if (_settings.Filter == JobListFilter.MyToday)
        {
            appointmentCaptionDateFrom = DateTimeHelper.StartOfDay(AppContext.Current.GetToday());
            appointmentCaptionDateTo = DateTimeHelper.EndOfDay(AppContext.Current.GetToday());
        }
        foreach (JobEntity job in Jobs)
        {
            job.AppointmentCaptionDateFrom = appointmentCaptionDateFrom;
            job.AppointmentCaptionDateTo = appointmentCaptionDateTo;
        }
    }

    public void ShowOptions()
    {
        ActionSheetItems actionSheetItems = new ActionSheetItems(Workspace);
        // Both template actions need templates to be available and the user to have dispatch
        // permission; the help item is always added.
        if (_featureAccessService.IsTemplatesAvailable() && _rolePermissionService.CanDispatchJobs())
        {
            actionSheetItems.Add(AppStrings.CreateNewTemplate, delegate
            {
                CreateNewJobTemplate();
            });
            actionSheetItems.Add(AppStrings.ViewAndManageTemplates, delegate
            {
                ManageJobTemplates();
            });
        }
        actionSheetItems.AddHelp(ScreenName);
        actionSheetItems.PresentActionSheet();
    }

    protected virtual void CreateNewJobTemplate()
    {
        NewItemTemplateViewModel<JobTemplateEntity, JobEntity> newItemTemplateViewModel = new NewItemTemplateViewModel<JobTemplateEntity, JobEntity>(Workspace, null, null);
        newItemTemplateViewModel.AddNewTemplate();
        SendAnalyticsEvent(new AnalyticsEvent
        {
            Category = "JobList",
            Label = "CreateNewTemplate",
            Action = "Click"
        });
    }

    protected virtual async void ManageJobTemplates()
    {
        JobTemplateListViewModel jobTemplateListViewModel = new JobTemplateListViewModel(Workspace);
        // The view is presented before its data loads, and the analytics event waits for that
        // load.
        jobTemplateListViewModel.PresentModalView(TransitionAnimation.Slide);
        await jobTemplateListViewModel.LoadData();
        SendAnalyticsEvent(new AnalyticsEvent
        {
            Category = "JobList",
            Label = "ViewManageTemplates",
            Action = "Click"
        });
    }

    protected override string GetScreenName()
    {
        string screenName = base.GetScreenName();
        // Example: the preset enum's name is appended, giving "<base name> - MyToday".
        return $"{screenName} - {Filter}";
    }
}

public class JobListViewModelSettings
{
    public JobListFilter Filter { get; set; }

    public JobListViewModelSettings()
    {
        // MyToday is the preset whenever the settings object is built with this constructor.
        Filter = JobListFilter.MyToday;
    }
}

/// <summary>
/// Success is false only when the fetch returned no data, in which case both counts are 0.
/// </summary>
public class GetJobResult
{
    public bool Success { get; set; }

    public int NumberOfRetrievedJobs { get; set; }

    public int TotalJobs { get; set; }
}
