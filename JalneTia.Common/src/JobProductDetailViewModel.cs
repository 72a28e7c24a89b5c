/*
 * Edits one job's product line held in the default domain context. AddNew creates and registers a
 * line and passes it to Edit, which pushes the view, and SelectProduct swaps a chosen product in.
 * Done, Delete and CancelAdd each pop the view. Adding a line, accepting it or removing it calls
 * the job's RaiseMaterialsTotalsChanged. Nothing is saved here.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one material (product) line of a job; changes are saved with the job.
    /// </summary>
    public class JobProductDetailViewModel : ViewModel
    {
        private JobProductEntity _jobProduct;
        public JobProductEntity JobProduct
        {
            get => _jobProduct;
            private set => SetProperty(ref _jobProduct, value);
        }

        /// <summary>
        /// The amount label follows the job's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(JobProduct?.Job?.TaxCalculationMethodId);

        /// <summary>
        /// Only AddNew sets this, and nothing here resets it.
        /// </summary>
        public bool IsNew { get; set; }

        public JobProductDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(JobProductEntity jobProduct)
        {
            JobProduct = jobProduct;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Adds a product line after the job's last one and opens it.
        /// </summary>
        public void AddNew(JobEntity job)
        {
            IsNew = true;

            var jobProduct = new JobProductEntity { Id = Guid.NewGuid() };
            // The line is registered in the default context, which is the same set Delete later
            // removes it from.
            MellatraDomainContext.Default.JobProducts.Add(jobProduct);
            jobProduct.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobProduct.CreatedOn = AppContext.Current.GetNow();
            jobProduct.Job = job;
            jobProduct.Quantity = 1;
            // The new line gets one past the highest sort order on the job: with lines at 1 and 2,
            // the new line gets 3.
            jobProduct.SortOrder = job.JobProducts.Select(jp => jp.SortOrder).DefaultIfEmpty().Max() + 1;
            job.RaiseMaterialsTotalsChanged();

            Edit(jobProduct);
        }

        public void SelectProduct()
        {
            new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(JobProduct.Product, true, product =>
            {
                // A null result, such as when nothing was chosen, leaves the current product in
                // place.
                if (product != null)
                {
                    JobProduct.Product = product;
                }
            });
        }

        public void Done()
        {
            // An invalid line keeps the view open and skips the totals notification.
            if (!Validator.Validate(JobProduct))
            {
                return;
            }

            JobProduct.Job?.RaiseMaterialsTotalsChanged();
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
            var job = JobProduct.Job;
            MellatraDomainContext.Default.JobProducts.Remove(JobProduct);
            job?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Returns true when the line is unchanged, or when it is changed and valid; an edited
            // line that fails validation gives false.
            return !JobProduct.IsAddedOrModified || Validator.Validate(JobProduct);
        }
    }
}
