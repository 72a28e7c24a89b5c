namespace JalneTia
{
    /// <summary>
    /// Product line editor of a quote template with a product picker.
    /// </summary>
    public class ProductEstimateTemplateLineDetailViewModel : EstimateTemplateLineDetailViewModel
    {
        public ProductEstimateTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void SelectProduct()
        {
            new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(EstimateTemplateLine.Product, true, product =>
            {
                // A null product means the picker was closed, so the current product is kept.
                if (product != null)
                    EstimateTemplateLine.Product = product;
            });
        }
    }
}
