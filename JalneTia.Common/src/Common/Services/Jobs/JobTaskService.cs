namespace JalneTia.Common.Services.Jobs;

/// <summary>
/// Adds job tasks to the domain context.
/// </summary>
public class JobTaskService : IJobTaskService
{
    /// <summary>
    /// The new task goes after the job's other tasks, created now by the signed-in staff member,
    /// with no estimated cost.
    /// </summary>
    public JobTaskEntity AddNewJobTaskForJob(Guid? jobId)
    {
        var job = MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.Id == jobId);
        var jobTask = new JobTaskEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.JobTasks.Add(jobTask);
        jobTask.CreatedBy = AppContext.Current.StaffMember.FullName;
        jobTask.CreatedOn = AppContext.Current.GetNow();
        jobTask.Job = job;
        jobTask.EstimatedCost = 0;
        if (job != null)
        {
            jobTask.SortOrder = job.JobTasks.Select(jt => jt.SortOrder).DefaultIfEmpty().Max() + 1;
            job.RaiseTasksChanged();
        }
        return jobTask;
    }
}
