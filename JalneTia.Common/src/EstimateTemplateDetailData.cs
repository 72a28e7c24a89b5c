/*
 * Holds everything needed to edit estimate templates: the templates, system options, suppliers,
 * price groups, document formats, template lines, BOM lines, groups, tax totals, notes,
 * attachments, products, prices, work types, rates and BOMs. AttachToDomainContext attaches every
 * list. DetachDeletedEntities then prunes each template's children that the reply no longer
 * contains and calls Loaded. Only after that are template totals recomputed.
 */
using System.Collections.Generic;
using System.Linq;
using JalneTia.Common;

namespace JalneTia
{
    public class EstimateTemplateDetailData
    {
        public SystemOptionEntity SystemOptions { get; set; }

        public List<EstimateTemplateEntity> EstimateTemplates { get; set; }

        public List<SupplierEntity> Suppliers { get; set; }

        public List<PriceGroupEntity> PriceGroups { get; set; }

        public List<DocumentFormatEntity> DocumentFormats { get; set; }

        public List<EstimateTemplateLineEntity> EstimateTemplateLines { get; set; }

        public List<EstimateTemplateBOMLineEntity> EstimateTemplateBOMLines { get; set; }

        public List<EstimateTemplateLineGroupEntity> EstimateTemplateLineGroups { get; set; }

        public List<EstimateTemplateTaxTotalEntity> EstimateTemplateTaxTotals { get; set; }

        public List<EstimateTemplateNoteEntity> EstimateTemplateNotes { get; set; }

        public List<EstimateTemplateNoteAttachmentEntity> EstimateTemplateNoteAttachments { get; set; }

        public List<ProductEntity> Products { get; set; }

        public List<ProductPriceEntity> ProductPrices { get; set; }

        public List<WorkTypeEntity> WorkTypes { get; set; }

        public List<WorkTypeRateEntity> WorkTypeRates { get; set; }

        public List<BOMEntity> BOMs { get; set; }

        /// <summary>
        /// Set by AttachToDomainContext. DetachDeletedEntities reads it, so it must be assigned
        /// before that helper runs.
        /// </summary>
        public IEnumerable<EstimateTemplateEntity> AttachedEstimateTemplates { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // Templates are attached first, and the kept result is what the pruning loop walks.
            AttachedEstimateTemplates = domainContext.EstimateTemplates.AttachAll(EstimateTemplates);

            // SystemOptions is a single entity, so it uses Attach instead of AttachAll.
            domainContext.SystemOptions.Attach(SystemOptions);

            domainContext.Suppliers.AttachAll(Suppliers);
            domainContext.PriceGroups.AttachAll(PriceGroups);
            domainContext.DocumentFormats.AttachAll(DocumentFormats);

            domainContext.EstimateTemplateLines.AttachAll(EstimateTemplateLines);
            domainContext.EstimateTemplateBOMLines.AttachAll(EstimateTemplateBOMLines);
            domainContext.EstimateTemplateLineGroups.AttachAll(EstimateTemplateLineGroups);
            domainContext.EstimateTemplateTaxTotals.AttachAll(EstimateTemplateTaxTotals);
            domainContext.EstimateTemplateNotes.AttachAll(EstimateTemplateNotes);
            domainContext.EstimateTemplateNoteAttachments.AttachAll(EstimateTemplateNoteAttachments);

            domainContext.Products.AttachAll(Products);
            domainContext.ProductPrices.AttachAll(ProductPrices);
            domainContext.WorkTypes.AttachAll(WorkTypes);
            domainContext.WorkTypeRates.AttachAll(WorkTypeRates);
            domainContext.BOMs.AttachAll(BOMs);

            // Pruning comes after every list is attached, so it compares against the complete
            // reply. It also comes before UpdateTotalItems, so totals are recomputed only once
            // stale children are gone.
            DetachDeletedEntities(domainContext);

            AttachedEstimateTemplates.ForEach(e => e.UpdateTotalItems());
        }

        /// <summary>
        /// For each attached template, detaches child entities whose Id appears nowhere in the
        /// matching reply list. The All(!=) test here is equivalent to the !Any(==) test used for
        /// estimates. For example, a template holding notes 5 and 9, when the reply lists only note
        /// 5, has note 9 detached. ToList snapshots the matches before DetachAll changes the
        /// context.
        /// </summary>
        private void DetachDeletedEntities(MellatraDomainContext domainContext)
        {
            foreach (var estimateEntity in AttachedEstimateTemplates)
            {
                domainContext.EstimateTemplateLines.DetachAll(estimateEntity.EstimateTemplateLines
                    .Where(item => EstimateTemplateLines.All(newItem => newItem.Id != item.Id))
                    .ToList());

                domainContext.EstimateTemplateBOMLines.DetachAll(estimateEntity.EstimateTemplateBOMLines
                    .Where(item => EstimateTemplateBOMLines.All(newItem => newItem.Id != item.Id))
                    .ToList());

                domainContext.EstimateTemplateLineGroups.DetachAll(estimateEntity.EstimateTemplateLineGroups
                    .Where(item => EstimateTemplateLineGroups.All(newItem => newItem.Id != item.Id))
                    .ToList());

                domainContext.EstimateTemplateTaxTotals.DetachAll(estimateEntity.EstimateTemplateTaxTotals
                    .Where(item => EstimateTemplateTaxTotals.All(newItem => newItem.Id != item.Id))
                    .ToList());

                domainContext.EstimateTemplateNotes.DetachAll(estimateEntity.EstimateTemplateNotes
                    .Where(item => EstimateTemplateNotes.All(newItem => newItem.Id != item.Id))
                    .ToList());

                domainContext.EstimateTemplateNoteAttachments.DetachAll(estimateEntity.EstimateTemplateNoteAttachments
                    .Where(item => EstimateTemplateNoteAttachments.All(newItem => newItem.Id != item.Id))
                    .ToList());

                // Loaded is called for each template once its stale children are detached.
                estimateEntity.Loaded(domainContext);
            }
        }
    }
}
