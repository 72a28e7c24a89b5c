/*
 * Product line editor that opens a product picker with the current product; a null product from
 * the picker leaves the line's product unchanged.
 */
namespace JalneTia;

public class ProductInvoiceTemplateLineDetailViewModel : BaseInvoiceTemplateLineDetailViewModel
{
	public ProductInvoiceTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
	{
	}

	public void SelectProduct()
	{
		new SelectProductViewModel(CurrentWorkspace).BeginSelectProduct(InvoiceTemplateLine.Product, true, product =>
		{
			if (product != null)
			{
				InvoiceTemplateLine.Product = product;
			}
		});
	}
}
