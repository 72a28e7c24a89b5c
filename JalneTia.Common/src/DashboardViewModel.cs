/*
 * Backs the home dashboard. It fetches one DashboardData snapshot and attaches it to the shared
 * domain context, then turns it into the job collection for the map, caption strings for job,
 * invoice and quote totals, app badge counts and a one-time coach-mark setup. GetDashboardData is
 * the entry point: first load shows a busy indicator and a restore does not, and both raise
 * OnDefaultDataLoaded whether or not data arrived. Map state is published through the
 * MapBoundsChanged, JobsChanged and SelectedItemChanged events. The remaining public methods are
 * commands that replace this view with a job, invoice or quote list, using the master-detail
 * variant on tablets.
 */
using System;
using Mellatra.Core.Application.Jobs.Enumerations;

using EasyCoachMark;
using JalneTia.Resources;

namespace JalneTia
{
    public class DashboardViewModel : ViewModel
    {
        /// <summary>
        /// Refilled on each successful load and read by UpdateMapBounds. EditJob passes this same
        /// instance to the job detail view.
        /// </summary>
        private FastObservableCollection<JobEntity> _jobs = new FastObservableCollection<JobEntity>();
        /// <summary>
        /// Typed as object, but the shown code only ever sets null or a JobEntity. It is cleared on
        /// every reload and set when zooming to a located job.
        /// </summary>
        private object _selectedItem;

        private string _todayCaption;
        /// <summary>
        /// Filled by the Get*TotalCaption helpers, which give 0 and 1 their own wording.
        /// </summary>
        private string _newJobsTotalCaption;
        private string _todaysJobsTotalCaption;
        private string _activeJobsTotalCaption;
        private string _draftInvoicesTotalCaption;
        private string _unpaidInvoicesTotalCaption;
        private string _overdueInvoicesTotalCaption;
        private string _draftEstimatesTotalCaption;
        private string _awaitingAcceptanceTotalCaption;

        /// <summary>
        /// These are sums of the totals behind each section's captions, recomputed on every load.
        /// For example, 2 new, 0 today's and 3 active jobs give 5. They start at 0, so the
        /// Has*ToShow flags read false until data has loaded.
        /// </summary>
        private int _amountOfJobsToShow = 0;
        private int _amountOfInvoicesToShow = 0;
        private int _amountOfQuotesToShow = 0;

        /// <summary>
        /// Raised after every GetDashboardData call, including one that returned no data.
        /// </summary>
        public event EventHandler OnDefaultDataLoaded;
        /// <summary>
        /// Raised each time MapBounds is replaced, either by a reload or by ZoomToJob.
        /// </summary>
        public event EventHandler MapBoundsChanged;
        public event EventHandler JobsChanged;
        public event EventHandler SelectedItemChanged;

        public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey => Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Dashboard;

        public FastObservableCollection<JobEntity> Jobs => _jobs;

        /// <summary>
        /// The private setter does not notify. Listeners learn of a new value only through
        /// MapBoundsChanged, which SetMapBounds raises.
        /// </summary>
        public GeoBounds MapBounds { get; private set; }

        public object SelectedItem
        {
            get => _selectedItem;
            // Assigning through this setter does not raise SelectedItemChanged; only
            // SetSelectedItem does.
            set => SetProperty(ref _selectedItem, value);
        }

        public string TodayCaption
        {
            get => _todayCaption;
            private set => SetProperty(ref _todayCaption, value);
        }

        public string NewJobsTotalCaption
        {
            get => _newJobsTotalCaption;
            private set => SetProperty(ref _newJobsTotalCaption, value);
        }

        public string TodaysJobsTotalCaption
        {
            get => _todaysJobsTotalCaption;
            private set => SetProperty(ref _todaysJobsTotalCaption, value);
        }

        public string ActiveJobsTotalCaption
        {
            get => _activeJobsTotalCaption;
            private set => SetProperty(ref _activeJobsTotalCaption, value);
        }

        public string DraftInvoicesTotalCaption
        {
            get => _draftInvoicesTotalCaption;
            private set => SetProperty(ref _draftInvoicesTotalCaption, value);
        }

        public string UnpaidInvoicesTotalCaption
        {
            get => _unpaidInvoicesTotalCaption;
            private set => SetProperty(ref _unpaidInvoicesTotalCaption, value);
        }

        public string OverdueInvoicesTotalCaption
        {
            get => _overdueInvoicesTotalCaption;
            private set => SetProperty(ref _overdueInvoicesTotalCaption, value);
        }

        public string DraftEstimatesTotalCaption
        {
            get => _draftEstimatesTotalCaption;
            private set => SetProperty(ref _draftEstimatesTotalCaption, value);
        }

        public string AwaitingAcceptanceTotalCaption
        {
            get => _awaitingAcceptanceTotalCaption;
            private set => SetProperty(ref _awaitingAcceptanceTotalCaption, value);
        }

        /// <summary>
        /// A single nonzero total in the section is enough. These flags feed both the coach-mark
        /// setup and the tooltip eligibility checks.
        /// </summary>
        public bool HasJobsToShow => _amountOfJobsToShow > 0;
        public bool HasInvoicesToShow => _amountOfInvoicesToShow > 0;
        public bool HasQuotesToShow => _amountOfQuotesToShow > 0;

        public DashboardViewModel(IWorkspace workspace)
            : base(workspace)
        {
        }


        /// <summary>
        /// The override is async void, so the base class cannot await it; control returns to the
        /// caller at the first await.
        /// </summary>
        protected override async void OnLoadDefaultData()
        {
            await GetDashboardData();
        }

        public override async void RestoreViewData()
        {
            // A restore refreshes quietly, without the busy overlay.
            await GetDashboardData(false);
        }

        /// <summary>
        /// Returns true only when the request produced data. On null, the captions, map and badges
        /// keep their previous values, but the indicator is still hidden, OnDefaultDataLoaded is
        /// raised and EndLoadingAnalytics runs.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetDashboardData(bool showBusyIndicator = true)
        {
            if (showBusyIndicator) ShowBusyIndicator(AppStrings.LoadingDashboard);
            // These stopwatch events bracket the server request so that its duration can be
            // measured apart from LoadDashboardData.
            ServiceManager.StopwatchService.RecordEvent("GetDashboardData");
            DashboardData dashboardData = await SystemRequests.GetDashboardData();
            ServiceManager.StopwatchService.RecordEvent("GetDashboardData complete");
            if (dashboardData != null)
                LoadDashboardData(dashboardData);
            if (showBusyIndicator) HideBusyIndicator();
            //send view loaded notification
            OnDefaultDataLoaded?.Invoke(this, EventArgs.Empty);
            EndLoadingAnalytics();

            return dashboardData != null;
        }

        /// <summary>
        /// The order of steps matters. Entities are attached to the domain context before
        /// AttachedJobs fills Jobs. Bounds are computed from the refilled Jobs before JobsChanged
        /// is raised. All section totals are stored before the coach-mark setup reads the
        /// Has*ToShow flags.
        /// </summary>
        private void LoadDashboardData(DashboardData dashboardData)
        {
            ServiceManager.StopwatchService.RecordEvent("LoadDashboardData");

            // Clearing the selection first means no job from the previous snapshot stays selected
            // after the refill.
            SetSelectedItem(null);

            dashboardData.AttachToDomainContext(MellatraDomainContext.Default);

            // Today
            var today = AppContext.Current.GetToday();
            TodayCaption = today.FormatLongDate();

            // Map
            Jobs.Fill(dashboardData.AttachedJobs);
            UpdateMapBounds();
            RaiseJobsChanged();

            //Icon badge number indicating today's jobs and enquiries
            ProcessBadgeCount(dashboardData);

            // Jobs
            NewJobsTotalCaption = GetJobsTotalCaption(dashboardData.JobSummaryData.NewJobsTotal);
            TodaysJobsTotalCaption = GetJobsTotalCaption(dashboardData.JobSummaryData.TodaysJobsTotal);
            ActiveJobsTotalCaption = GetJobsTotalCaption(dashboardData.JobSummaryData.ActiveJobsTotal);
            // Unlike ProcessBadgeCount, this reads JobSummaryData and the other summaries without
            // a null check.
            _amountOfJobsToShow = dashboardData.JobSummaryData.NewJobsTotal + dashboardData.JobSummaryData.TodaysJobsTotal + dashboardData.JobSummaryData.ActiveJobsTotal;

            // Invoices
            DraftInvoicesTotalCaption = GetInvoicesTotalCaption(dashboardData.InvoiceSummaryData.DraftTotal);
            UnpaidInvoicesTotalCaption = GetInvoicesTotalCaption(dashboardData.InvoiceSummaryData.UnpaidTotal);
            OverdueInvoicesTotalCaption = GetInvoicesTotalCaption(dashboardData.InvoiceSummaryData.OverdueTotal);
            _amountOfInvoicesToShow = dashboardData.InvoiceSummaryData.DraftTotal + dashboardData.InvoiceSummaryData.UnpaidTotal + dashboardData.InvoiceSummaryData.OverdueTotal;

            // Quotes
            DraftEstimatesTotalCaption = GetEstimatesTotalCaption(dashboardData.EstimateSummaryData.DraftTotal);
            AwaitingAcceptanceTotalCaption = GetEstimatesTotalCaption(dashboardData.EstimateSummaryData.AwaitingAcceptanceTotal);
            // For example, 1 draft and 0 awaiting-acceptance quotes give 1, so HasQuotesToShow is
            // true.
            _amountOfQuotesToShow = dashboardData.EstimateSummaryData.DraftTotal + dashboardData.EstimateSummaryData.AwaitingAcceptanceTotal;

            // This runs at most once for the stored user settings, because
            // SetupCoachMarkConfiguration sets the flag before anything else.
            if (!AppContext.Current.UserSettings.AreCoachMarkStatusesProcessed)
                SetupCoachMarkConfiguration();

            ServiceManager.StopwatchService.RecordEvent("LoadDashboardData complete");
        }

        /// <summary>
        /// A missing summary counts as zero, and enquiries count only when the feature-access
        /// service reports enquiries as available. The icon badge is the sum: 3 new jobs and 2
        /// to-do enquiries give 5, while with enquiries unavailable it stays at 3.
        /// </summary>
        private void ProcessBadgeCount(DashboardData dashboardData)
        {
            int newJobCount = 0;
            int newEnquiryCount = 0;

            if (dashboardData.JobSummaryData != null)
                newJobCount = dashboardData.JobSummaryData.NewJobsTotal;

            if (dashboardData.EnquirySummaryData != null && AppContext.GetService<Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService>().IsEnquiriesAvailable())
                newEnquiryCount = dashboardData.EnquirySummaryData.ToDoEnquiriesTotal;

            ServiceManager.UserInterfaceService.NewJobBadgeNumber = newJobCount;
            ServiceManager.UserInterfaceService.NewEnquiryBadgeNumber = newEnquiryCount;
            ServiceManager.UserInterfaceService.ApplicationIconBadgeNumber = newJobCount + newEnquiryCount;
        }

        /// <summary>
        /// The processed flag is set first so later loads skip this method. Each first-item coach
        /// mark then receives the negation of whether its section has data; with no invoices at
        /// all, FirstNewInvoice is updated with true.
        /// </summary>
        private void SetupCoachMarkConfiguration()
        {
            AppContext.Current.UserSettings.AreCoachMarkStatusesProcessed = true;
            UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.FirstNewJob, !HasJobsToShow);
            UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.FirstNewInvoice, !HasInvoicesToShow);
            UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.FirstNewQuote, !HasQuotesToShow);
        }

        private void RaiseJobsChanged()
        {
            if (JobsChanged != null)
            {
                JobsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A job without a location cannot be centred. Instead the user is asked, with a message
        /// that includes the site address when one exists, and answering Yes opens the job for
        /// editing. A located job becomes the selection and gets bounds built from its single
        /// point, inflated by 1000 in both arguments so the map has an area to show.
        /// </summary>
        public void ZoomToJob(JobEntity job)
        {
            if (!job.HasLocation)
            {
                string message = null;
                if (string.IsNullOrEmpty(job.SiteAddress))
                {
                    message = string.Format(AppStrings.MapJobNoAddressMessage, job.JobNumber);
                }
                else
                {
                    message = string.Format(AppStrings.MapJobNoLocationMessage, job.JobNumber, job.SiteAddress);
                }
                // The callback receives false for No, and in that case nothing further happens.
                Confirm(message, MessageBoxButtons.YesNo, result =>
                {
                    if (!result)
                    {
                        return;
                    }

                    this.EditJob(job);
                });
            }
            else
            {
                GeoBounds bounds = new GeoBounds();
                bounds.AddLocation(job.Location);
                bounds.Inflate(1000, 1000);
                SetMapBounds(bounds);
                SetSelectedItem(job);
            }
        }

        public void EditJob(JobEntity job)
        {
            // The detail view is given the dashboard's Jobs collection as its list, with no parent
            // entity.
            JobDetailViewModel viewModel = new JobDetailViewModel(CurrentWorkspace, Jobs, null);
            viewModel.Edit(job, saveRevertInCurrentWorkspace: true);
        }

        /// <summary>
        /// Each Add command first stops if the overdue-subscription check reports true. It then
        /// builds the target list view model, starts a new item in it, and only then pops the
        /// dashboard and pushes the list, both without animation.
        /// </summary>
        public void AddNewJob()
        {
            if (this.AlertIfCurrentCompanySubscriptionOverdue())
                return;

            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new JobMasterDetailViewModel(Workspace);
                viewModel.LoadDefaultDataAndAddNewJob();
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new JobListViewModel(Workspace);
                viewModel.LoadDefaultDataAndAddNewJob();
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        /// <summary>
        /// The invoice variant awaits the load-and-add step, so the dashboard is popped only after
        /// that step completes.
        /// </summary>
        public async void AddNewInvoice()
        {
            if (this.AlertIfCurrentCompanySubscriptionOverdue())
                return;

            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new InvoiceMasterDetailViewModel(Workspace);
                await viewModel.LoadDefaultDataAndAddNewInvoice();
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new InvoiceListViewModel(Workspace);
                await viewModel.LoadDefaultDataAndAddNewInvoice();
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void AddNewEstimate()
        {
            if (this.AlertIfCurrentCompanySubscriptionOverdue())
                return;

            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new EstimateMasterDetailViewModel(Workspace);
                viewModel.LoadDefaultDataAndAddNewEstimate();
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new EstimateListViewModel(Workspace);
                viewModel.LoadDefaultDataAndAddNewEstimate();
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        /// <summary>
        /// The bounds cover every located job plus the device's current location when one is known.
        /// If neither exists, the app's default bounds are used. If those are empty as well, the
        /// method returns without changing MapBounds or raising MapBoundsChanged.
        /// </summary>
        private void UpdateMapBounds()
        {
            GeoBounds geoBounds = new GeoBounds();
            foreach (JobEntity job in Jobs)
            {
                if (job.HasLocation)
                {
                    geoBounds.AddLocation(job.Location);
                }
            }

            if (AppContext.Current.MainViewModel.CurrentLocation != null)
            {
                geoBounds.AddLocation(AppContext.Current.MainViewModel.CurrentLocation);
            }

            // revert to the default bounds if no jobs
            if (geoBounds.IsEmpty)
            {
                geoBounds = AppContext.Current.DefaultMapBounds;

                if (geoBounds.IsEmpty)
                {
                    return;
                }
            }

            // A zero width or height, as with a single point, would leave no area. Each zero
            // dimension gets one Inflate call with 1000 in one of its two arguments.
            if (geoBounds.Width == 0)
            {
                geoBounds.Inflate(0, 1000);
            }

            if (geoBounds.Height == 0)
            {
                geoBounds.Inflate(1000, 0);
            }

            SetMapBounds(geoBounds);
        }

        /// <summary>
        /// This is the only place MapBounds is assigned, so every change is followed by
        /// MapBoundsChanged.
        /// </summary>
        private void SetMapBounds(GeoBounds bounds)
        {
            MapBounds = bounds;
            RaiseMapBoundsChanged();
        }

        private void RaiseMapBoundsChanged()
        {
            if (MapBoundsChanged != null)
            {
                MapBoundsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unlike the public SelectedItem setter, this also raises SelectedItemChanged after the
        /// assignment.
        /// </summary>
        private void SetSelectedItem(object item)
        {
            SelectedItem = item;

            // Notify
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Singular and plural wording: 0 and 1 map to fixed strings, and any other value is
        /// formatted into the count template. For example, 7 yields NumberOfJobs with 7
        /// substituted.
        /// </summary>
        private string GetJobsTotalCaption(int total)
        {
            return total switch
            {
                0 => AppStrings.NoJobs,
                1 => AppStrings.OneJob,
                _ => string.Format(AppStrings.NumberOfJobs, total),
            };
        }

        private string GetInvoicesTotalCaption(int total)
        {
            return total switch
            {
                0 => AppStrings.NoInvoices,
                1 => AppStrings.OneInvoice,
                _ => string.Format(AppStrings.NumberOfInvoices, total),
            };
        }

        /// <summary>
        /// Shared by the draft and awaiting-acceptance captions. The zero case uses the estimates
        /// string, and 1 and above use the quote strings.
        /// </summary>
        private string GetEstimatesTotalCaption(int total)
        {
            return total switch
            {
                0 => AppStrings.NoEstimates,
                1 => AppStrings.OneQuote,
                _ => string.Format(AppStrings.NumberOfQuotes, total),
            };
        }

        #region List Commands

        /// <summary>
        /// List commands follow the Add pattern. On a tablet a master-detail view model loads
        /// through GetJobs, and on other devices the plain list loads through GetJobsByFilter. Then
        /// this view is popped and the list is pushed, both without animation.
        /// </summary>
        public void ShowNewJobs()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new JobMasterDetailViewModel(Workspace);
                viewModel.GetJobs(JobListFilter.MyNew);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new JobListViewModel(Workspace);
                viewModel.GetJobsByFilter(JobListFilter.MyNew);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void ShowTodaysJobs()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new JobMasterDetailViewModel(Workspace);
                viewModel.GetJobs(JobListFilter.MyToday);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new JobListViewModel(Workspace);
                viewModel.GetJobsByFilter(JobListFilter.MyToday);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void ShowActiveJobs()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new JobMasterDetailViewModel(Workspace);
                viewModel.GetJobs(JobListFilter.MyActive);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new JobListViewModel(Workspace);
                viewModel.GetJobsByFilter(JobListFilter.MyActive);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        /// <summary>
        /// The invoice load is awaited here, so the list has its draft invoices requested and
        /// completed before the views are swapped.
        /// </summary>
        public async void ShowDraftInvoices()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new InvoiceMasterDetailViewModel(Workspace);
                await viewModel.GetInvoices(InvoiceListFilter.Draft);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new InvoiceListViewModel(Workspace);
                await viewModel.GetInvoices(InvoiceListFilter.Draft);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void ShowUnpaidInvoices()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new InvoiceMasterDetailViewModel(Workspace);
                viewModel.GetInvoices(InvoiceListFilter.Unpaid);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new InvoiceListViewModel(Workspace);
                viewModel.GetInvoices(InvoiceListFilter.Unpaid);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void ShowOverdueInvoices()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new InvoiceMasterDetailViewModel(Workspace);
                viewModel.GetInvoices(InvoiceListFilter.Overdue);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new InvoiceListViewModel(Workspace);
                viewModel.GetInvoices(InvoiceListFilter.Overdue);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void ShowDraftEstimates()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new EstimateMasterDetailViewModel(Workspace);
                viewModel.GetEstimates(EstimateListFilter.Draft);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new EstimateListViewModel(Workspace);
                // The discard starts the quote load and continues at once, so the list is pushed
                // while the load may still be running.
                _ = viewModel.GetEstimatesAsync(EstimateListFilter.Draft);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        public void ShowAwaitingAcceptanceEstimates()
        {
            if (DeviceType == DeviceType.Tablet)
            {
                var viewModel = new EstimateMasterDetailViewModel(Workspace);
                viewModel.GetEstimates(EstimateListFilter.AwaitingAcceptance);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
            else
            {
                var viewModel = new EstimateListViewModel(Workspace);
                _ = viewModel.GetEstimatesAsync(EstimateListFilter.AwaitingAcceptance);
                PopViewFromWorkspace(TransitionAnimation.None);
                viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
            }
        }

        #endregion

        #region Coachmark Methods
        /// <summary>
        /// A tooltip is eligible only when its section has nothing to show and the problem chosen
        /// through ProblemOptionHelper matches that section.
        /// </summary>
        private bool ShouldShowCreateJobToolTip(UserCoachMark userCoachMark) => !HasJobsToShow && ProblemOptionHelper.GetProblemToSolve() == ProblemToSolve.Job;

        private bool ShouldShowCreateInvoiceToolTip(UserCoachMark userCoachMark) => !HasInvoicesToShow && ProblemOptionHelper.GetProblemToSolve() == ProblemToSolve.Invoice;

        private bool ShouldShowCreateQuoteToolTip(UserCoachMark userCoachMark) => !HasQuotesToShow && ProblemOptionHelper.GetProblemToSolve() == ProblemToSolve.Quote;

        /// <summary>
        /// Builds the tooltip for the large create-job button. Its display is gated by
        /// ShouldShowCreateJobToolTip, and it uses FirstNewJob as its suppression key, the same key
        /// that SetupCoachMarkConfiguration updates.
        /// </summary>
        public UserCoachMark CreateJobLargeButtonCoachMark()
        {
            return new UserCoachMark
            {
                CoachMarkType = EasyCoachMark.CoachMarkType.Tooltip,
                FieldName = UserCoachMarkNames.CreateJobLargeButton,
                Text = AppStrings.TapHereToCreateANewJob,
                IsEligibleToShowHandler = ShouldShowCreateJobToolTip,
                SurpressionKey = UserCoachmarkKeys.FirstNewJob
            };
        }

        public UserCoachMark CreateInvoiceLargeButtonCoachMark()
        {
            return new UserCoachMark
            {
                CoachMarkType = EasyCoachMark.CoachMarkType.Tooltip,
                FieldName = UserCoachMarkNames.CreateInvoiceLargeButton,
                Text = AppStrings.TapHereToCreateANewInvoice,
                IsEligibleToShowHandler = ShouldShowCreateInvoiceToolTip,
                SurpressionKey = UserCoachmarkKeys.FirstNewInvoice
            };
        }

        public UserCoachMark CreateQuoteLargeButtonCoachMark()
        {
            return new UserCoachMark
            {
                CoachMarkType = EasyCoachMark.CoachMarkType.Tooltip,
                FieldName = UserCoachMarkNames.CreateQuoteLargeButton,
                Text = AppStrings.TapHereToCreateANewQuote,
                IsEligibleToShowHandler = ShouldShowCreateQuoteToolTip,
                SurpressionKey = UserCoachmarkKeys.FirstNewQuote
            };
        }
        #endregion
    }
}
