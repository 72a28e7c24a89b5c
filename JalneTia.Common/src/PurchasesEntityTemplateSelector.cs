/*
 * Uses the purchase-order template for PurchaseOrderEntity items and the supplier-invoice template
 * for everything else, null included.
 */
namespace JalneTia;

public class PurchasesEntityTemplateSelector : DataTemplateSelector
{
    public DataTemplate PurchaseOrderItemDataTemplate { get; set; }

    public DataTemplate SupplierInvoiceItemDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is PurchaseOrderEntity)
        {
            return PurchaseOrderItemDataTemplate;
        }

        return SupplierInvoiceItemDataTemplate;
    }
}
