/*
 * Edits one job's miscellaneous cost held in the default domain context. AddNew creates and
 * registers a cost, then hands it to Edit, which pushes the view. Done, Delete and CancelAdd each
 * pop the view. Adding a cost, accepting it or removing it calls the job's
 * RaiseMaterialsTotalsChanged. Nothing is saved here.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one other (miscellaneous) cost of a job; changes are saved with the job.
    /// </summary>
    public class JobMiscCostDetailViewModel : ViewModel
    {
        private JobMiscCostEntity _jobMiscCost;
        public JobMiscCostEntity JobMiscCost
        {
            get => _jobMiscCost;
            private set => SetProperty(ref _jobMiscCost, value);
        }

        /// <summary>
        /// The amount label follows the job's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(JobMiscCost?.Job?.TaxCalculationMethodId);

        /// <summary>
        /// Only AddNew sets this, and nothing here resets it.
        /// </summary>
        public bool IsNew { get; set; }

        public JobMiscCostDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(JobMiscCostEntity jobMiscCost)
        {
            JobMiscCost = jobMiscCost;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Adds a cost with the job's default tax rate after the last one and opens it.
        /// </summary>
        public void AddNew(JobEntity job)
        {
            IsNew = true;

            // The cost is registered in the default context, which is the same set Delete later
            // removes it from.
            var jobMiscCost = new JobMiscCostEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobMiscCosts.Add(jobMiscCost);
            jobMiscCost.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobMiscCost.CreatedOn = AppContext.Current.GetNow();
            jobMiscCost.Job = job;
            jobMiscCost.Quantity = 1;
            jobMiscCost.TaxRate = job.GetDefaultTaxRate(null);
            // The new cost goes one past the highest existing sort order: with costs at 1, 2 and
            // 3, the new one gets 4.
            jobMiscCost.SortOrder = job.JobMiscCosts.Select(jp => jp.SortOrder).DefaultIfEmpty().Max() + 1;
            job.RaiseMaterialsTotalsChanged();

            Edit(jobMiscCost);
        }

        public void Done()
        {
            // An invalid cost keeps the view open and skips the totals notification.
            if (!Validator.Validate(JobMiscCost))
            {
                return;
            }

            JobMiscCost.Job?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void CancelAdd()
        {
            Delete();
        }

        public void Delete()
        {
            // The job is read before the removal, so its totals can still be notified afterwards
            // without relying on the link.
            var job = JobMiscCost.Job;
            MellatraDomainContext.Default.JobMiscCosts.Remove(JobMiscCost);
            job?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Returns true when the cost is unchanged, or when it is changed and valid; an edited
            // cost that fails validation gives false.
            return !JobMiscCost.IsAddedOrModified || Validator.Validate(JobMiscCost);
        }
    }
}
