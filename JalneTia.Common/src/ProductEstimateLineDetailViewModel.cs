namespace JalneTia
{
    /// <summary>
    /// Contains the logic for the EstimateLineDetail that will be used to add/edit product estimate lines.
    /// </summary>
    public class ProductEstimateLineDetailViewModel : EstimateLineDetailBaseViewModel
    {
        #region Constructor

        public ProductEstimateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        #endregion

        public void SelectProduct()
        {
            var selectProductVM = new SelectProductViewModel(CurrentWorkspace);
            // Starts from the line's current product; a null callback result, such as a cancelled
            // selection, leaves the line unchanged.
            selectProductVM.BeginSelectProduct(EstimateLine.Product, true, product =>
            {
                if (product != null)
                    EstimateLine.Product = product;
            });
        }
    }
}
