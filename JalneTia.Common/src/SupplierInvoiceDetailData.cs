/*
 * Loads one batch of supplier-invoice detail data into a MellatraDomainContext. Every incoming
 * list is first attached to its matching context set. Each attached invoice's lines, tax totals,
 * notes and note attachments are then pruned: any item whose Id is not in this batch is passed to
 * DetachAll. Only after its pruning is each invoice given Loaded with the context. Totals are
 * recomputed last, once every invoice has been processed.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class SupplierInvoiceDetailData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        public List<SupplierInvoiceEntity> SupplierInvoices { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }
        public List<SupplierInvoiceLineEntity> SupplierInvoiceLines { get; set; }
        public List<SupplierInvoiceTaxTotalEntity> SupplierInvoiceTaxTotals { get; set; }
        public List<SupplierInvoiceNoteEntity> SupplierInvoiceNotes { get; set; }
        public List<SupplierInvoiceNoteAttachmentEntity> SupplierInvoiceNoteAttachments { get; set; }
        public List<ProductEntity> Products { get; set; }
        public List<ProductPriceEntity> ProductPrices { get; set; }
        public List<JobEntity> Jobs { get; set; }
        public List<JobNoteAttachmentEntity> JobNoteAttachments { get; set; }
        public List<CustomerEntity> Customers { get; set; }

        /// <summary>
        /// Holds what SupplierInvoices.AttachAll returned and is null until AttachToDomainContext
        /// runs. The pruning loop and the total update below iterate this sequence, not the
        /// incoming list.
        /// </summary>
        public IEnumerable<SupplierInvoiceEntity> AttachedSupplierInvoices { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedSupplierInvoices = domainContext.SupplierInvoices.AttachAll(SupplierInvoices);
            domainContext.SystemOptions.Attach(SystemOptions);
            domainContext.Suppliers.AttachAll(Suppliers);
            domainContext.SupplierInvoiceLines.AttachAll(SupplierInvoiceLines);
            domainContext.SupplierInvoiceTaxTotals.AttachAll(SupplierInvoiceTaxTotals);
            domainContext.SupplierInvoiceNotes.AttachAll(SupplierInvoiceNotes);
            domainContext.SupplierInvoiceNoteAttachments.AttachAll(SupplierInvoiceNoteAttachments);
            domainContext.Products.AttachAll(Products);
            domainContext.ProductPrices.AttachAll(ProductPrices);
            domainContext.Jobs.AttachAll(Jobs);
            domainContext.JobNoteAttachments.AttachAll(JobNoteAttachments);
            domainContext.Customers.AttachAll(Customers);

            // Example: an invoice whose tax totals have Ids X and Y, with only Y in this batch,
            // has X passed to DetachAll. ToList fixes that set before detaching starts. Each
            // incoming list read here must be set whenever an invoice holds items in the matching
            // collection.
            foreach (var supplierInvoice in this.AttachedSupplierInvoices)
            {
                domainContext.SupplierInvoiceLines.DetachAll(
                    supplierInvoice.SupplierInvoiceLines
                        .Where(item => !this.SupplierInvoiceLines.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.SupplierInvoiceTaxTotals.DetachAll(
                    supplierInvoice.SupplierInvoiceTaxTotals
                        .Where(item => !this.SupplierInvoiceTaxTotals.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.SupplierInvoiceNotes.DetachAll(
                    supplierInvoice.SupplierInvoiceNotes
                        .Where(item => !this.SupplierInvoiceNotes.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                domainContext.SupplierInvoiceNoteAttachments.DetachAll(
                    supplierInvoice.SupplierInvoiceNoteAttachments
                        .Where(item => !this.SupplierInvoiceNoteAttachments.Any(newItem => newItem.Id == item.Id))
                        .ToList());
                supplierInvoice.Loaded(domainContext);
            }

            // Runs after the loop so that totals reflect the already pruned collections of every
            // invoice.
            this.AttachedSupplierInvoices.ForEach(i => i.UpdateTotalItems());
        }
    }
}
