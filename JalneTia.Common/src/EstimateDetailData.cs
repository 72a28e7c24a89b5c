/*
 * Holds everything needed to show estimates: the estimates, system options, customers, suppliers,
 * jobs, lines, notes, tax totals, products, rates and invoices. AttachToDomainContext first
 * attaches every list to the domain context. Then, for each attached estimate, it detaches child
 * entities the reply no longer contains and calls Loaded. Last, it recomputes totals. The detail
 * can be attached on its own or through EstimateListData, which forwards to it.
 */
using System.Collections.Generic;
using System.Linq;
using JalneTia.Common;

namespace JalneTia
{
    public class EstimateDetailData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        
        public List<EstimateEntity> Estimates { get; set; }
        
        public List<CustomerEntity> Customers { get; set; }
        
        public List<CustomerLocationEntity> CustomerLocations { get; set; }
        
        public List<SupplierEntity> Suppliers { get; set; }
        
        public List<PriceGroupEntity> PriceGroups { get; set; }
        
        public List<DocumentFormatEntity> DocumentFormats { get; set; }
        
        public List<JobEntity> Jobs { get; set; }
        
        public List<JobNoteAttachmentEntity> JobNoteAttachments { get; set; }
        
        public List<EstimateLineEntity> EstimateLines { get; set; }
        
        public List<EstimateBOMLineEntity> EstimateBOMLines { get; set; }
        
        public List<EstimateLineGroupEntity> EstimateLineGroups { get; set; }
        
        public List<EstimateTaxTotalEntity> EstimateTaxTotals { get; set; }
        
        public List<EstimateNoteEntity> EstimateNotes { get; set; }
        
        public List<EstimateNoteAttachmentEntity> EstimateNoteAttachments { get; set; }
        
        public List<ProductEntity> Products { get; set; }
        
        public List<ProductPriceEntity> ProductPrices { get; set; }
        
        public List<WorkTypeEntity> WorkTypes { get; set; }
        
        public List<WorkTypeRateEntity> WorkTypeRates { get; set; }
        
        public List<BOMEntity> BOMs { get; set; }

        public List<InvoiceEntity> Invoices { get; set; }
        public List<InvoiceLineEntity> InvoiceLines { get; set; }

        /// <summary>
        /// Set by AttachToDomainContext from the result of attaching Estimates; it stays null until
        /// then.
        /// </summary>
        public IEnumerable<EstimateEntity> AttachedEstimates { get; private set; }
        
        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // The estimates go in first and their attached set is kept, because the loop further
            // down walks it rather than the raw reply list.
            AttachedEstimates = domainContext.Estimates.AttachAll(Estimates);

            // SystemOptions is a single entity, so it uses Attach instead of AttachAll.
            domainContext.SystemOptions.Attach(SystemOptions);

            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
            domainContext.Suppliers.AttachAll(Suppliers);
            
            domainContext.Jobs.AttachAll(Jobs);
            domainContext.JobNoteAttachments.AttachAll(JobNoteAttachments);
            domainContext.PriceGroups.AttachAll(PriceGroups);
            domainContext.DocumentFormats.AttachAll(DocumentFormats);

            domainContext.EstimateLines.AttachAll(EstimateLines);
            domainContext.EstimateBOMLines.AttachAll(EstimateBOMLines);
            domainContext.EstimateLineGroups.AttachAll(EstimateLineGroups);
            domainContext.EstimateTaxTotals.AttachAll(EstimateTaxTotals);
            domainContext.EstimateNotes.AttachAll(EstimateNotes);
            domainContext.EstimateNoteAttachments.AttachAll(EstimateNoteAttachments);

            domainContext.Products.AttachAll(Products);
            domainContext.ProductPrices.AttachAll(ProductPrices);
            domainContext.WorkTypes.AttachAll(WorkTypes);
            domainContext.WorkTypeRates.AttachAll(WorkTypeRates);
            domainContext.BOMs.AttachAll(BOMs);

            domainContext.Invoices.AttachAll(Invoices);
            domainContext.InvoiceLines.AttachAll(InvoiceLines);

            foreach (var estimateEntity in AttachedEstimates)
            {
                domainContext.EstimateLines.DetachAll(estimateEntity.EstimateLines
                                .Where(item => !EstimateLines.Any(newItem => newItem.Id == item.Id))
                                .ToList());

                domainContext.EstimateBOMLines.DetachAll(estimateEntity.EstimateBOMLines
                    .Where(item => !EstimateBOMLines.Any(newItem => newItem.Id == item.Id))
                    .ToList());

                domainContext.EstimateLineGroups.DetachAll(estimateEntity.EstimateLineGroups
                    .Where(item => !EstimateLineGroups.Any(newItem => newItem.Id == item.Id))
                    .ToList());

                domainContext.EstimateTaxTotals.DetachAll(estimateEntity.EstimateTaxTotals
                    .Where(item => !EstimateTaxTotals.Any(newItem => newItem.Id == item.Id))
                    .ToList());

                domainContext.EstimateNotes.DetachAll(estimateEntity.EstimateNotes
                    .Where(item => !EstimateNotes.Any(newItem => newItem.Id == item.Id))
                    .ToList());

                domainContext.EstimateNoteAttachments.DetachAll(estimateEntity.EstimateNoteAttachments
                    .Where(item => !EstimateNoteAttachments.Any(newItem => newItem.Id == item.Id))
                    .ToList());

                // Invoices and invoice lines linked to the estimate follow the same rule as its
                // lines and notes.
                domainContext.Invoices.DetachAll(estimateEntity.Invoices.Where(item => !Invoices.Any(newItem => newItem.Id == item.Id)).ToList());

                domainContext.InvoiceLines.DetachAll(estimateEntity.InvoiceLines.Where(item => !InvoiceLines.Any(newItem => newItem.Id == item.Id)).ToList());

                // Loaded runs for each estimate only after its stale children have been detached.
                estimateEntity.Loaded(domainContext);
            }

            // Totals are recomputed once every estimate has been pruned and loaded.
            AttachedEstimates.ForEach(e => e.UpdateTotalItems());
        }
    }
}
