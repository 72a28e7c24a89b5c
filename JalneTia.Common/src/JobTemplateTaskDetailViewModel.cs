/*
 * Edits one template task and its staff links, all held in the shared domain context. The caller
 * opens a task with Edit and sets IsNew itself. Done validates the task, raises Edited and the
 * template's tasks change, and then pops. Cancel undoes the edits to an existing task and to its
 * staff links. CancelAdd removes a new task with its links, and Delete raises Deleted before
 * removing them. SelectStaff brings the task's staff links into line with the picker's result.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one task of a job template; changes are saved with the template.
    /// </summary>
    public class JobTemplateTaskDetailViewModel : ViewModel
    {
        private JobTemplateTaskEntity _jobTemplateTask;
        public JobTemplateTaskEntity JobTemplateTask
        {
            get => _jobTemplateTask;
            private set => SetProperty(ref _jobTemplateTask, value);
        }

        public bool IsNew { get; set; }

        /// <summary>
        /// Deleting is allowed only when the template permits task updates; with no task or no
        /// template it is false.
        /// </summary>
        public bool CanDelete => JobTemplateTask?.JobTemplate?.CanUpdateTasks ?? false;

        public event EventHandler Edited;
        public event EventHandler Deleted;

        public JobTemplateTaskDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(JobTemplateTaskEntity jobTemplateTask)
        {
            JobTemplateTask = jobTemplateTask;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Done()
        {
            if (!Validator.Validate(JobTemplateTask))
            {
                return;
            }

            // Listeners hear Edited before the template raises its tasks change and before the
            // screen closes.
            Edited?.Invoke(this, EventArgs.Empty);
            JobTemplateTask.JobTemplate?.RaiseTasksChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Reverts the edits of an existing task.
        /// </summary>
        public void Cancel()
        {
            // The revert covers the task and its staff links, including links added during this
            // edit, so staff changes are undone together with the task.
            MellatraDomainContext.Default.RevertEntities(GetTaskEntities());
            JobTemplateTask.JobTemplate?.RaiseTasksChanged();
            // The staff caption is raised because reverting the links can change which staff it
            // should show.
            JobTemplateTask.RaiseStaffCaptionChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void CancelAdd()
        {
            var template = JobTemplateTask.JobTemplate;
            RemoveTask();
            // The template kept before the removal is the one told that its tasks changed.
            template?.RaiseTasksChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void Delete()
        {
            var template = JobTemplateTask.JobTemplate;
            // Raised first, while the task still holds its staff and costs.
            Deleted?.Invoke(this, EventArgs.Empty);
            RemoveTask();
            template?.RaiseTasksChanged();
            // The template's staff caption is raised as well, because the removed task's staff
            // links are gone.
            template?.RaiseStaffCaptionChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        private List<Entity> GetTaskEntities()
        {
            var entities = new List<Entity> { JobTemplateTask };
            // These are the links currently attached to the task.
            entities.AddRange(JobTemplateTask.JobTemplateTaskStaffMembers);
            // Links added while editing belong to no saved task yet, so they are found by state.
            entities.AddRange(MellatraDomainContext.Default.JobTemplateTaskStaffMembers.Where(s => s.JobTemplateTask == JobTemplateTask && s.EntityState == EntityState.Added));
            // A link added during this edit can appear in both lists, so duplicates are dropped
            // before the revert.
            return entities.Distinct().ToList();
        }

        private void RemoveTask()
        {
            // The loop runs over a copy so that removing links from the context does not disturb
            // the enumeration.
            foreach (var staffMember in JobTemplateTask.JobTemplateTaskStaffMembers.ToList())
            {
                MellatraDomainContext.Default.JobTemplateTaskStaffMembers.Remove(staffMember);
            }

            // The links are removed first, then the task itself.
            MellatraDomainContext.Default.JobTemplateTasks.Remove(JobTemplateTask);
        }

        public void SelectStaff()
        {
            // The staff already linked to the task start out selected in the picker.
            var selectedStaffMembers = JobTemplateTask.JobTemplateTaskStaffMembers.Select(s => s.StaffMember).ToList();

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

            // The sync runs in two passes: first drop the links of deselected staff, then add
            // links for new picks. For example, linked A and B with B and C picked removes A's
            // link, keeps B's and adds one for C.
            foreach (var taskStaffMember in JobTemplateTask.JobTemplateTaskStaffMembers.ToList())
            {
                if (!selected.Contains(taskStaffMember.StaffMember))
                {
                    MellatraDomainContext.Default.JobTemplateTaskStaffMembers.Remove(taskStaffMember);
                }
            }

            foreach (var staffMember in selected)
            {
                // Staff who are already linked are skipped, so each staff member has at most one
                // link on the task.
                if (JobTemplateTask.JobTemplateTaskStaffMembers.Any(s => s.StaffMember == staffMember))
                {
                    continue;
                }

                var taskStaffMember = new JobTemplateTaskStaffMemberEntity { Id = Guid.NewGuid() };
                // The link is added to the context before its references are set, so they are
                // tracked, and its Added state lets Cancel find it for the revert.
                MellatraDomainContext.Default.JobTemplateTaskStaffMembers.Add(taskStaffMember);
                // The new link points to the template as well as to the task.
                taskStaffMember.JobTemplate = JobTemplateTask.JobTemplate;
                taskStaffMember.JobTemplateTask = JobTemplateTask;
                taskStaffMember.StaffMember = staffMember;
            }

            // The caption is raised once, after both passes have finished.
            JobTemplateTask.RaiseStaffCaptionChanged();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // An unchanged task can always be dismissed; a new or edited task must pass
            // validation, otherwise the screen stays open.
            return !JobTemplateTask.IsAddedOrModified || Validator.Validate(JobTemplateTask);
        }
    }
}
