/*
 * Edits one template product line held in the shared domain context, so nothing is submitted here.
 * AddNew creates and tracks a line and passes it to Edit, which pushes the screen. SelectProduct
 * swaps the line's product through a picker. Done validates before popping, and CancelAdd and
 * Delete remove the line from the context. Each add, finish and removal raises the template's
 * materials totals change.
 */
namespace JalneTia
{
    /// <summary>
    /// Edits one product line of a job template; changes are saved with the template.
    /// </summary>
    public class JobTemplateProductDetailViewModel : ViewModel
    {
        private JobTemplateProductEntity _jobTemplateProduct;
        public JobTemplateProductEntity JobTemplateProduct
        {
            get => _jobTemplateProduct;
            private set => SetProperty(ref _jobTemplateProduct, value);
        }

        /// <summary>
        /// The amount label follows the job template's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(JobTemplateProduct?.JobTemplate?.TaxCalculationMethodId);

        public bool IsNew { get; set; }

        public JobTemplateProductDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(JobTemplateProductEntity jobTemplateProduct)
        {
            JobTemplateProduct = jobTemplateProduct;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Adds a product line after the template's last one and opens it.
        /// </summary>
        public void AddNew(JobTemplateEntity template)
        {
            IsNew = true;

            var jobTemplateProduct = new JobTemplateProductEntity { Id = Guid.NewGuid() };
            // The line is added to the context before its values and links are set, so those
            // changes are tracked on the new entity.
            MellatraDomainContext.Default.JobTemplateProducts.Add(jobTemplateProduct);
            jobTemplateProduct.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTemplateProduct.CreatedOn = AppContext.Current.GetNow();
            jobTemplateProduct.JobTemplate = template;
            jobTemplateProduct.Quantity = 1;
            // The new line goes after the highest existing SortOrder. For example, orders 1 and 4
            // give 5; with no lines, DefaultIfEmpty supplies the default value, so the result is
            // that default plus one.
            jobTemplateProduct.SortOrder = template.JobTemplateProducts.Select(jp => jp.SortOrder).DefaultIfEmpty().Max() + 1;
            // The totals are raised at once because the new line already counts with quantity 1.
            template.RaiseMaterialsTotalsChanged();

            Edit(jobTemplateProduct);
        }

        public void SelectProduct()
        {
            // The picker opens on the line's current product.
            new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(JobTemplateProduct.Product, true, product =>
            {
                // A null result means nothing was picked, so the current product is kept.
                if (product != null)
                {
                    JobTemplateProduct.Product = product;
                }
            });
        }

        public void Done()
        {
            if (!Validator.Validate(JobTemplateProduct))
            {
                return;
            }

            JobTemplateProduct.JobTemplate?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void CancelAdd()
        {
            // A new line already sits in the context after AddNew, so cancelling it is the same as
            // deleting it.
            Delete();
        }

        public void Delete()
        {
            // The template is kept in a local first so it can still be notified after the line is
            // removed.
            var template = JobTemplateProduct.JobTemplate;
            MellatraDomainContext.Default.JobTemplateProducts.Remove(JobTemplateProduct);
            template?.RaiseMaterialsTotalsChanged();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // An unchanged line can always be dismissed; a new or edited line must pass
            // validation, otherwise the screen stays open.
            return !JobTemplateProduct.IsAddedOrModified || Validator.Validate(JobTemplateProduct);
        }
    }
}
