namespace JalneTia
{
    /// <summary>
    /// Edits one task of a job in place: changes stay in the domain context and are saved with the
    /// job. Edited and Deleted let the job screen keep its staff and costs in step.
    /// </summary>
    public class JobTaskDetailViewModel : ViewModel
    {
        private JobTaskEntity _jobTask;
        public JobTaskEntity JobTask
        {
            get => _jobTask;
            private set => SetProperty(ref _jobTask, value);
        }

        public bool IsNew { get; set; }

        public event EventHandler Edited;
        public event EventHandler Deleted;

        public JobTaskDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(JobTaskEntity jobTask)
        {
            JobTask = jobTask;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Done()
        {
            // A task that fails validation keeps the view open.
            if (!Validator.Validate(JobTask))
            {
                return;
            }

            Edited?.Invoke(this, EventArgs.Empty);
            JobTask.Job?.RaiseTasksChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Drops the unsaved task together with its staff links.
        /// </summary>
        public void CancelAdd()
        {
            var job = JobTask.Job;
            RemoveTask();
            job?.RaiseTasksChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void Delete()
        {
            var job = JobTask.Job;
            // Raised first, while the task still holds its staff and costs.
            Deleted?.Invoke(this, EventArgs.Empty);
            RemoveTask();
            job?.RaiseTasksChanged();
            job?.RaiseStaffCaptionChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        private void RemoveTask()
        {
            foreach (var jobTaskStaffMember in JobTask.JobTaskStaffMembers.ToList())
            {
                MellatraDomainContext.Default.JobTaskStaffMembers.Remove(jobTaskStaffMember);
            }

            MellatraDomainContext.Default.JobTasks.Remove(JobTask);
        }

        public void SelectStaff()
        {
            var selectedStaffMembers = JobTask.JobTaskStaffMembers.Select(jtsm => jtsm.StaffMember).ToList();

            var destinationViewModel = new SelectStaffAndConnectionsViewModel(CurrentWorkspace);
            destinationViewModel.OriginScreenName = ScreenName;
            destinationViewModel.BeginSelectItems(
                () => JobHelper.GetStaffMembersToSelectForJobAssignees(selectedStaffMembers),
                selectedStaffMembers,
                JobHelper.GetStaffMemberPickerTitle(),
                nameof(StaffMemberEntity.FullName),
                SelectStaffCompleted);
        }

        private void SelectStaffCompleted(IEnumerable<StaffMemberEntity> staffMembers)
        {
            var selected = staffMembers.ToList();

            foreach (var jobTaskStaffMember in JobTask.JobTaskStaffMembers.ToList())
            {
                if (!selected.Contains(jobTaskStaffMember.StaffMember))
                {
                    MellatraDomainContext.Default.JobTaskStaffMembers.Remove(jobTaskStaffMember);
                }
            }

            foreach (var staffMember in selected)
            {
                if (JobTask.JobTaskStaffMembers.Any(jtsm => jtsm.StaffMember == staffMember))
                {
                    continue;
                }

                // Added to the context before the links are set, so the assignments are tracked.
                var jobTaskStaffMember = new JobTaskStaffMemberEntity { Id = Guid.NewGuid() };
                MellatraDomainContext.Default.JobTaskStaffMembers.Add(jobTaskStaffMember);
                jobTaskStaffMember.Job = JobTask.Job;
                jobTaskStaffMember.JobTask = JobTask;
                jobTaskStaffMember.StaffMember = staffMember;
            }

            JobTask.RaiseStaffCaptionChanged();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            return !JobTask.IsAddedOrModified || Validator.Validate(JobTask);
        }
    }
}
