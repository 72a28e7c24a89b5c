/*
 * Product purchase order line editor: SelectProduct opens a picker on the line's current product
 * and stores the one picked; a null result leaves the line unchanged.
 */
namespace JalneTia
{
    public class ProductPurchaseOrderLineDetailViewModel : PurchaseOrderLineDetailViewModel
    {
        public ProductPurchaseOrderLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void SelectProduct()
        {
            new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(PurchaseOrderLine.Product, true, product =>
            {
                if (product != null)
                    PurchaseOrderLine.Product = product;
            });
        }
    }
}
