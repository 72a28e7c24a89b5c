/*
 * Carries invoice templates with their lines, tax totals, notes and note attachments, plus the
 * referenced suppliers, products, prices and work types, and attaches them to a
 * MellatraDomainContext. It follows the same steps as the invoice detail data. It attaches every
 * list and keeps the returned templates in AttachedInvoiceTemplates. It then detaches each
 * template's children whose Id is missing from the received lists and calls Loaded. A second pass
 * updates the totals.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
	public class InvoiceTemplateDetailData
	{
		public SystemOptionEntity SystemOptions { get; set; }
		public List<InvoiceTemplateEntity> InvoiceTemplates { get; set; }
		public List<PriceGroupEntity> PriceGroups { get; set; }
		public List<DocumentFormatEntity> DocumentFormats { get; set; }
		public List<InvoiceTemplateLineEntity> InvoiceTemplateLines { get; set; }
		public List<InvoiceTemplateTaxTotalEntity> InvoiceTemplateTaxTotals { get; set; }
		public List<InvoiceTemplateNoteEntity> InvoiceTemplateNotes { get; set; }
		public List<InvoiceTemplateNoteAttachmentEntity> InvoiceTemplateNoteAttachments { get; set; }
		public List<SupplierEntity> Suppliers { get; set; }
		public List<ProductEntity> Products { get; set; }
		public List<ProductPriceEntity> ProductPrices { get; set; }
		public List<WorkTypeEntity> WorkTypes { get; set; }
		public List<WorkTypeRateEntity> WorkTypeRates { get; set; }

		/// <summary>
		/// Null until AttachToDomainContext runs.
		/// </summary>
		public IEnumerable<InvoiceTemplateEntity> AttachedInvoiceTemplates { get; private set; }

		public void AttachToDomainContext(MellatraDomainContext domainContext)
		{
			AttachedInvoiceTemplates = domainContext.InvoiceTemplates.AttachAll(InvoiceTemplates);
			domainContext.SystemOptions.Attach(SystemOptions);
			domainContext.Suppliers.AttachAll(Suppliers);
			domainContext.PriceGroups.AttachAll(PriceGroups);
			domainContext.DocumentFormats.AttachAll(DocumentFormats);
			domainContext.InvoiceTemplateLines.AttachAll(InvoiceTemplateLines);
			domainContext.InvoiceTemplateTaxTotals.AttachAll(InvoiceTemplateTaxTotals);
			domainContext.InvoiceTemplateNotes.AttachAll(InvoiceTemplateNotes);
			domainContext.InvoiceTemplateNoteAttachments.AttachAll(InvoiceTemplateNoteAttachments);
			domainContext.Products.AttachAll(Products);
			domainContext.ProductPrices.AttachAll(ProductPrices);
			domainContext.WorkTypes.AttachAll(WorkTypes);
			domainContext.WorkTypeRates.AttachAll(WorkTypeRates);

			foreach (var invoiceTemplate in AttachedInvoiceTemplates)
			{
				// A child is kept only if some received item shares its Id; All with != is the
				// same test as !Any with ==. For example, if a template holds notes 4 and 5 and
				// only note 5 is received, note 4 is detached. ToList fixes the matches before
				// DetachAll changes the collection.
				domainContext.InvoiceTemplateLines.DetachAll(invoiceTemplate.InvoiceTemplateLines.Where(item => InvoiceTemplateLines.All(newItem => newItem.Id != item.Id)).ToList());
				domainContext.InvoiceTemplateTaxTotals.DetachAll(invoiceTemplate.InvoiceTemplateTaxTotals.Where(item => InvoiceTemplateTaxTotals.All(newItem => newItem.Id != item.Id)).ToList());
				domainContext.InvoiceTemplateNotes.DetachAll(invoiceTemplate.InvoiceTemplateNotes.Where(item => InvoiceTemplateNotes.All(newItem => newItem.Id != item.Id)).ToList());
				domainContext.InvoiceTemplateNoteAttachments.DetachAll(invoiceTemplate.InvoiceTemplateNoteAttachments.Where(item => InvoiceTemplateNoteAttachments.All(newItem => newItem.Id != item.Id)).ToList());

				invoiceTemplate.Loaded(domainContext);
			}

			// Runs only after every template has been pruned and loaded.
			AttachedInvoiceTemplates.ForEach(i => i.UpdateTotalItems());
		}
	}
}
