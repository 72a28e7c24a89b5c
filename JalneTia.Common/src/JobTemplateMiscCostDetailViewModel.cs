/*
 * Edits one template cost held in the shared domain context, so nothing is submitted here. AddNew
 * creates and tracks a cost and then hands it to Edit, which pushes the screen. Done validates
 * before popping, while CancelAdd and Delete both remove the cost from the context. Every add,
 * finish and removal raises the template's materials totals change so the template screen
 * recomputes its figures.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one other (miscellaneous) cost of a job template; changes are saved with the template.
    /// </summary>
    public class JobTemplateMiscCostDetailViewModel : ViewModel
    {
        private JobTemplateMiscCostEntity _jobTemplateMiscCost;
        public JobTemplateMiscCostEntity JobTemplateMiscCost
        {
            get => _jobTemplateMiscCost;
            private set => SetProperty(ref _jobTemplateMiscCost, value);
        }

        /// <summary>
        /// The amount label follows the job template's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(JobTemplateMiscCost?.JobTemplate?.TaxCalculationMethodId);

        public bool IsNew { get; set; }

        public JobTemplateMiscCostDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(JobTemplateMiscCostEntity jobTemplateMiscCost)
        {
            JobTemplateMiscCost = jobTemplateMiscCost;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Adds a cost with the template's default tax rate after the last one and opens it.
        /// </summary>
        public void AddNew(JobTemplateEntity template)
        {
            IsNew = true;

            var jobTemplateMiscCost = new JobTemplateMiscCostEntity { Id = Guid.NewGuid() };
            // The cost is added to the context before any value or link is set, so those changes
            // are tracked on the new entity.
            MellatraDomainContext.Default.JobTemplateMiscCosts.Add(jobTemplateMiscCost);
            jobTemplateMiscCost.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTemplateMiscCost.CreatedOn = AppContext.Current.GetNow();
            jobTemplateMiscCost.JobTemplate = template;
            jobTemplateMiscCost.Quantity = 1;
            jobTemplateMiscCost.TaxRate = template.GetDefaultTaxRate(null);
            // The new cost goes after the highest existing SortOrder. For example, orders 1, 2 and
            // 5 give 6; with no costs, DefaultIfEmpty supplies the default value, so the result is
            // that default plus one.
            jobTemplateMiscCost.SortOrder = template.JobTemplateMiscCosts.Select(jp => jp.SortOrder).DefaultIfEmpty().Max() + 1;
            // The totals are raised at once because the new cost already counts with quantity 1.
            template.RaiseMaterialsTotalsChanged();

            Edit(jobTemplateMiscCost);
        }

        public void Done()
        {
            if (!Validator.Validate(JobTemplateMiscCost))
            {
                return;
            }

            JobTemplateMiscCost.JobTemplate?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void CancelAdd()
        {
            // A new cost already sits in the context after AddNew, so cancelling it is the same as
            // deleting it.
            Delete();
        }

        public void Delete()
        {
            // The template is kept in a local first so it can still be notified after the cost is
            // removed.
            var template = JobTemplateMiscCost.JobTemplate;
            MellatraDomainContext.Default.JobTemplateMiscCosts.Remove(JobTemplateMiscCost);
            template?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // An unchanged cost can always be dismissed; a new or edited one must pass validation,
            // otherwise the screen stays open.
            return !JobTemplateMiscCost.IsAddedOrModified || Validator.Validate(JobTemplateMiscCost);
        }
    }
}
