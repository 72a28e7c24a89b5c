namespace JalneTia.Common.Services.Jobs;

/// <summary>
/// JobId is nullable, so a task may be requested without any job id.
/// </summary>
public interface IJobTaskService
{
	/// <summary>
	/// Adds new task using provided <see cref="ITaskGroupContainer"/>.
	/// </summary>
	/// <param name="jobId">A job id with which to create a new job task.</param>
	/// <remarks>The job is provided globally.</remarks>
	JobTaskEntity AddNewJobTaskForJob(Guid? jobId);
}
