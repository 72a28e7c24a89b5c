using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

namespace JalneTia
{
    /// <summary>
    /// Starts a job timer for the signed-in staff member: the work type, task and notes are
    /// chosen here and the timer is saved when started.
    /// </summary>
    public class JobTimerViewModel : ViewModel
    {
        private JobTimerEntity _jobTimer;
        public JobTimerEntity JobTimer
        {
            get => _jobTimer;
            private set => SetProperty(ref _jobTimer, value);
        }

        private Action<bool> _callback;
        private List<string> _recentNotes;

        public JobTimerViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        /// <summary>
        /// Creates the timer in the domain context and opens the screen; the callback hears
        /// whether the timer was started.
        /// </summary>
        public void AddNew(JobEntity job, Action<bool> callback)
        {
            _callback = callback;

            var jobTimer = new JobTimerEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTimers.Add(jobTimer);
            jobTimer.Job = job;
            jobTimer.StaffMember = AppContext.Current.StaffMember;
            jobTimer.WorkType = AppContext.Current.SystemOptions.DefaultWorkType;
            jobTimer.StartTime = AppContext.Current.GetNow();
            JobTimer = jobTimer;

            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public async void Done()
        {
            if (!Validator.Validate(JobTimer))
            {
                return;
            }

            // The start time is when the user starts the timer, not when the screen opened.
            JobTimer.StartTime = AppContext.Current.GetNow();

            if (!await MellatraDomainContext.Default.SubmitChanges(new Entity[] { JobTimer }))
            {
                return;
            }

            // A running timer shows as an ongoing notification that opens its job.
            AppContext.GetService<IJobTimerLocalNotificationService>().StartTimer(JobTimer.Job.Id, JobTimer.Job.JobNumber, JobTimer.Job.CustomerName, JobTimer.StartTime);
            PopViewFromWorkspace(TransitionAnimation.Slide);
            _callback?.Invoke(true);
        }

        public void Cancel()
        {
            MellatraDomainContext.Default.JobTimers.Remove(JobTimer);
            PopViewFromWorkspace(TransitionAnimation.Slide);
            _callback?.Invoke(false);
        }

        public async Task<bool> AddNewWorkType()
        {
            var (edited, _) = await SettingsHelper.AddNewBillingRate(Workspace);
            return edited;
        }

        public async void ShowRecentNotes()
        {
            // Recent notes load once; a failed load is tried again next time.
            if (_recentNotes == null)
            {
                ShowBusyIndicator();
                _recentNotes = await JobRequests.GetRecentJobNotes();
                HideBusyIndicator();

                if (_recentNotes == null)
                {
                    return;
                }
            }

            new SelectItemViewModel<string>(CurrentWorkspace)
            {
                ShowNoItemsCaption = true,
                NoItemsCaption = AppStrings.NoRecentNotes
            }.BeginSelectItems(() => _recentNotes, new List<string>(), AppStrings.RecentNotes, null, selectedNotes =>
            {
                var selectedNote = selectedNotes.FirstOrDefault();
                if (selectedNote == null)
                {
                    return;
                }

                JobTimer.Notes = string.IsNullOrEmpty(JobTimer.Notes) ? selectedNote : $"{JobTimer.Notes} {selectedNote}";
            });
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Leaving without starting drops the unsaved timer.
            if (JobTimer.EntityState == EntityState.Added)
            {
                MellatraDomainContext.Default.JobTimers.Remove(JobTimer);
                _callback?.Invoke(false);
            }

            return true;
        }
    }
}
