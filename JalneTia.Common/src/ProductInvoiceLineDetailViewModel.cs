/*
 * Product invoice line editor: SelectProduct opens a picker on the line's current product and
 * stores the one picked; a null result leaves the line unchanged.
 */
namespace JalneTia
{
    public class ProductInvoiceLineDetailViewModel : InvoiceLineDetailBaseViewModel
    {
        public ProductInvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void SelectProduct()
        {
            new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(InvoiceLine.Product, true, product =>
            {
                if (product != null)
                    InvoiceLine.Product = product;
            });
        }
    }
}
