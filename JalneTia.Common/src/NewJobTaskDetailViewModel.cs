using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Jobs;

namespace JalneTia
{
    /// <summary>
    /// Adds a task to a job from outside the job's screen (an appointment). It opens as a modal
    /// over the caller, and as no job save follows, Done saves the task, its staff links and the
    /// job assignments they need, and tells the appointment (JobTaskAddedMessage); cancel drops the
    /// unsaved task.
    /// </summary>
    public class NewJobTaskDetailViewModel : JobTaskDetailViewModel
    {
        public NewJobTaskDetailViewModel() : base(null)
        {
            IsNew = true;
            Edited += async (sender, args) => await SaveAsync();
        }

        /// <summary>
        /// The base opens and closes through the workspace; this one is shown as a modal instead.
        /// </summary>
        public override void PushViewOnToWorkspace(TransitionAnimation animation)
        {
            PresentModalView(animation);
        }

        public override bool PopViewFromWorkspace(TransitionAnimation animation)
        {
            return IsModal ? DismissModalView(animation) : base.PopViewFromWorkspace(animation);
        }

        /// <summary>
        /// Anyone assigned to the task is also assigned to the job, as on the job's screen.
        /// </summary>
        private async Task SaveAsync()
        {
            var job = JobTask.Job;
            var entities = new List<Entity> { JobTask };
            entities.AddRange(JobTask.JobTaskStaffMembers);

            if (job != null)
            {
                foreach (var staffMember in JobTask.JobTaskStaffMembers.Select(jtsm => jtsm.StaffMember).ToList())
                {
                    if (job.JobStaffMembers.Any(jsm => jsm.StaffMember == staffMember))
                    {
                        continue;
                    }

                    var jobStaffMember = new JobStaffMemberEntity { Id = Guid.NewGuid() };
                    MellatraDomainContext.Default.JobStaffMembers.Add(jobStaffMember);
                    jobStaffMember.Job = job;
                    jobStaffMember.StaffMember = staffMember;
                    entities.Add(jobStaffMember);
                }

                job.RaiseStaffCaptionChanged();
            }

            // The appointment that asked for the task selects it once it is saved.
            if (await MellatraDomainContext.Default.SubmitChanges(entities, AppStrings.Saving))
            {
                AppContext.GetService<IMessagingService>()?.Send(new JobTaskAddedMessage { JobTaskId = JobTask.Id });
            }
        }
    }
}
