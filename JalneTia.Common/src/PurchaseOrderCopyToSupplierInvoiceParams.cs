namespace JalneTia
{
    /// <summary>
    /// Options for copying a purchase order to a supplier invoice (bill).
    /// </summary>
    public class PurchaseOrderCopyToSupplierInvoiceParams : ValidationObject
    {
        private bool _markAsBilled = true;

        public PurchaseOrderCopyToSupplierInvoiceParams(PurchaseOrderEntity purchaseOrder)
        {
            PurchaseOrder = purchaseOrder;
        }

        public PurchaseOrderEntity PurchaseOrder { get; }

        public bool MarkAsBilled
        {
            get => _markAsBilled;
            set => SetProperty(ref _markAsBilled, value);
        }
    }
}
