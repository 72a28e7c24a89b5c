/*
 * Product supplier invoice line editor: SelectProduct opens a picker on the line's current product
 * and stores the one picked; a null result leaves the line unchanged.
 */
namespace JalneTia
{
    public class ProductSupplierInvoiceLineDetailViewModel : SupplierInvoiceLineDetailViewModel
    {
        public ProductSupplierInvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void SelectProduct()
        {
            new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(SupplierInvoiceLine.Product, true, product =>
            {
                if (product != null)
                    SupplierInvoiceLine.Product = product;
            });
        }
    }
}
