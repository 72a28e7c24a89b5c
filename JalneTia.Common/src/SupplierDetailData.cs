/*
 * Attaches a supplier detail payload to a domain context: suppliers, notes and note attachments,
 * then the nested purchase-order and supplier-invoice lists if present. Each attached supplier
 * then has its notes, note attachments, purchase orders and supplier invoices that are missing
 * from this payload detached by Id. Each supplier is then given Loaded with the context.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class SupplierDetailData : BaseData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }
        public List<SupplierNoteEntity> SupplierNotes { get; set; }
        public List<SupplierNoteAttachmentEntity> SupplierNoteAttachments { get; set; }
        public PurchaseOrderListData PurchaseOrders { get; set; }
        public SupplierInvoiceListData SupplierInvoices { get; set; }
        public int TotalProducts { get; set; }
        /// <summary>
        /// Null until AttachToDomainContext runs.
        /// </summary>
        public IEnumerable<SupplierEntity> AttachedSuppliers { get; private set; }

        public override void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            this.AttachedSuppliers = domainContext.Suppliers.AttachAll(Suppliers);
            domainContext.SystemOptions.Attach(SystemOptions);
            domainContext.Suppliers.AttachAll(Suppliers);
            domainContext.SupplierNotes.AttachAll(SupplierNotes);
            domainContext.SupplierNoteAttachments.AttachAll(SupplierNoteAttachments);
            // The nested lists are attached before the pruning loop, whose comparisons read their
            // inner lists.
            this.PurchaseOrders?.AttachToDomainContext(domainContext);
            this.SupplierInvoices?.AttachToDomainContext(domainContext);

            foreach (var supplier in this.AttachedSuppliers)
            {
                domainContext.SupplierNotes.DetachAll(
                    supplier.SupplierNotes
                        .Where(item => !this.SupplierNotes.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.SupplierNoteAttachments.DetachAll(
                    supplier.SupplierNoteAttachments
                        .Where(item => !this.SupplierNoteAttachments.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                // This step reads this.PurchaseOrders.PurchaseOrders directly, so the nested list
                // data must be present whenever a supplier has purchase orders. The invoice step
                // below has the same requirement.
                domainContext.PurchaseOrders.DetachAll(
                    supplier.PurchaseOrders
                        .Where(item => !this.PurchaseOrders.PurchaseOrders.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.SupplierInvoices.DetachAll(
                    supplier.SupplierInvoices
                        .Where(item => !this.SupplierInvoices.SupplierInvoices.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                supplier.Loaded(domainContext);
            }
        }
    }
}
