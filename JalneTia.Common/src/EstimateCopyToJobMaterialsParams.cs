/*
 * Holds the input for copying an estimate's items onto a job. The job is fixed when the object is
 * constructed and can only be read; the estimate is chosen afterwards and raises change
 * notifications through SetProperty.
 */
using Mellatra.Core.Infrastructure;
using Mellatra.Core;

namespace JalneTia
{
    public class EstimateCopyToJobMaterialsParams : ValidationObject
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
        /// Validation fails until an estimate is assigned; the caption comes from AppStrings.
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

        /// <summary>
        /// Initializes a new instance of the <see cref="EstimateCopyToJobMaterialsParams"/> class.
        /// </summary>
        /// <param name="job">The job.</param>
        public EstimateCopyToJobMaterialsParams(JobEntity job)
        {
            _job = job;
        }
    }
}
