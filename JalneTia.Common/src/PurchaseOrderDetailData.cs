/*
 * Loads one batch of purchase-order detail data into a MellatraDomainContext. Every incoming list
 * is first attached to its matching context set. Each attached order's lines, tax totals, notes
 * and note attachments are then pruned: any item whose Id is not in this batch is passed to
 * DetachAll. Only after its pruning is each order given Loaded with the context. Totals are
 * recomputed last, once every order has been processed.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class PurchaseOrderDetailData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        public List<PurchaseOrderEntity> PurchaseOrders { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }
        public List<PurchaseOrderLineEntity> PurchaseOrderLines { get; set; }
        public List<PurchaseOrderTaxTotalEntity> PurchaseOrderTaxTotals { get; set; }
        public List<PurchaseOrderNoteEntity> PurchaseOrderNotes { get; set; }
        public List<PurchaseOrderNoteAttachmentEntity> PurchaseOrderNoteAttachments { get; set; }
        public List<ProductEntity> Products { get; set; }
        public List<ProductPriceEntity> ProductPrices { get; set; }
        public List<JobEntity> Jobs { get; set; }
        public List<JobNoteAttachmentEntity> JobNoteAttachments { get; set; }
        public List<CustomerEntity> Customers { get; set; }

        /// <summary>
        /// Holds what PurchaseOrders.AttachAll returned and is null until AttachToDomainContext
        /// runs. The pruning loop and the total update below work on this sequence rather than on
        /// the incoming list.
        /// </summary>
        public IEnumerable<PurchaseOrderEntity> AttachedPurchaseOrders { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedPurchaseOrders = domainContext.PurchaseOrders.AttachAll(PurchaseOrders);
            domainContext.SystemOptions.Attach(SystemOptions);
            domainContext.Suppliers.AttachAll(Suppliers);
            domainContext.PurchaseOrderLines.AttachAll(PurchaseOrderLines);
            domainContext.PurchaseOrderTaxTotals.AttachAll(PurchaseOrderTaxTotals);
            domainContext.PurchaseOrderNotes.AttachAll(PurchaseOrderNotes);
            domainContext.PurchaseOrderNoteAttachments.AttachAll(PurchaseOrderNoteAttachments);
            domainContext.Products.AttachAll(Products);
            domainContext.ProductPrices.AttachAll(ProductPrices);
            domainContext.Jobs.AttachAll(Jobs);
            domainContext.JobNoteAttachments.AttachAll(JobNoteAttachments);
            domainContext.Customers.AttachAll(Customers);

            // Example: an order whose lines have Ids A, B and C, with only A and C in this batch,
            // has B passed to DetachAll. ToList fixes that set before detaching starts. Each
            // incoming list read here must be set whenever an order holds items in the matching
            // collection.
            foreach (var purchaseOrder in this.AttachedPurchaseOrders)
            {
                domainContext.PurchaseOrderLines.DetachAll(
                    purchaseOrder.PurchaseOrderLines
                        .Where(item => !this.PurchaseOrderLines.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.PurchaseOrderTaxTotals.DetachAll(
                    purchaseOrder.PurchaseOrderTaxTotals
                        .Where(item => !this.PurchaseOrderTaxTotals.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.PurchaseOrderNotes.DetachAll(
                    purchaseOrder.PurchaseOrderNotes
                        .Where(item => !this.PurchaseOrderNotes.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.PurchaseOrderNoteAttachments.DetachAll(
                    purchaseOrder.PurchaseOrderNoteAttachments
                        .Where(item => !this.PurchaseOrderNoteAttachments.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                purchaseOrder.Loaded(domainContext);
            }

            // Runs after the loop so that totals are computed from the already pruned collections
            // of every order.
            this.AttachedPurchaseOrders.ForEach(i => i.UpdateTotalItems());
        }
    }
}
