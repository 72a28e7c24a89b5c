/*
 * Holds the input for copying an estimate to a job's tasks: the job is fixed at construction and
 * can only be read, while the estimate is chosen later.
 */
using JalneTia;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    /// <summary>
    /// Represents the parameters for copying an Estimate to a JobTask
    /// </summary>
    public class EstimateCopyToJobTasksParams : ValidationObject
    {
        #region Job

        private JobEntity _job;

        /// <summary>
        /// Gets the job.
        /// </summary>
        public JobEntity Job
        {
            get
            {
                return _job;
            }
        }

        #endregion

        #region Estimate

        private EstimateEntity _estimate;

        /// <summary>
        /// Required, so validation reports an error until an estimate is set; SetProperty raises
        /// the change notification.
        /// </summary>
        [ValueRequired]
		[Description(typeof(AppStrings), "Estimate")]
        public EstimateEntity Estimate
        {
            get
            {
                return _estimate;
            }
            set
            {
                SetProperty(ref _estimate, value);
            }
        }

        #endregion

        public EstimateCopyToJobTasksParams(JobEntity job)
        {
            _job = job;
        }
    }
}
