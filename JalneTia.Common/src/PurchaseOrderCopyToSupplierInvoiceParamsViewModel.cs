namespace JalneTia
{
    /// <summary>
    /// Edits the options for copying a purchase order to a bill through the base validation view
    /// model.
    /// </summary>
    public class PurchaseOrderCopyToSupplierInvoiceParamsViewModel : ValidationObjectViewModel<PurchaseOrderCopyToSupplierInvoiceParams>
    {
    }
}
