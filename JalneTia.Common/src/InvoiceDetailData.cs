/*
 * Carries the entities for one or more invoices and everything they reference, then joins them
 * into a MellatraDomainContext. AttachToDomainContext attaches each list to its matching set and
 * keeps the invoices that the context returns in AttachedInvoices. It then walks each attached
 * invoice, detaches any child items the invoice holds whose Id is missing from the received lists,
 * and calls Loaded. A second pass then runs UpdateTotalItems on every attached invoice. The lists
 * must be filled before the call.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
	public class InvoiceDetailData
	{
		public SystemOptionEntity SystemOptions { get; set; }
		public List<InvoiceEntity> Invoices { get; set; }
		public List<CustomerEntity> Customers { get; set; }
		public List<CustomerLocationEntity> CustomerLocations { get; set; }
		public List<SupplierEntity> Suppliers { get; set; }
		public List<PriceGroupEntity> PriceGroups { get; set; }
		public List<DocumentFormatEntity> DocumentFormats { get; set; }
		public List<RecurringInvoiceEntity> RecurringInvoices { get; set; }
		public List<InvoiceLineEntity> InvoiceLines { get; set; }
		public List<InvoiceTaxTotalEntity> InvoiceTaxTotals { get; set; }
		public List<InvoicePaymentEntity> InvoicePayments { get; set; }
		public List<InvoicePaymentMethodEntity> InvoicePaymentMethods { get; set; }
		public List<InvoiceNoteEntity> InvoiceNotes { get; set; }
		public List<InvoiceNoteAttachmentEntity> InvoiceNoteAttachments { get; set; }
		public List<InvoiceJobEntity> InvoiceJobs { get; set; }
		public List<ProductEntity> Products { get; set; }
		public List<ProductPriceEntity> ProductPrices { get; set; }
		public List<WorkTypeEntity> WorkTypes { get; set; }
		public List<WorkTypeRateEntity> WorkTypeRates { get; set; }
		public List<JobEntity> Jobs { get; set; }
		public List<JobNoteAttachmentEntity> JobNoteAttachments { get; set; }
		public List<TimesheetEntryEntity> TimesheetEntries { get; set; }
		public List<JobProductEntity> JobProducts { get; set; }
		public List<JobMiscCostEntity> JobMiscCosts { get; set; }
		public List<ScheduleItemEntity> ScheduleItems { get; set; }
		public List<InvoiceCreditNoteAllocationEntity> InvoiceCreditNoteAllocations { get; set; }

		/// <summary>
		/// Set only by AttachToDomainContext from the result of Invoices.AttachAll, so it stays
		/// null until that method runs. The pruning loop and the total update work on these
		/// entities, not on the raw Invoices list.
		/// </summary>
		public IEnumerable<InvoiceEntity> AttachedInvoices { get; private set; }

		public void AttachToDomainContext(MellatraDomainContext domainContext)
		{
			// Every list is attached before the pruning loop below, so the Id checks and Loaded
			// run against a context that already holds all the received children.
			AttachedInvoices = domainContext.Invoices.AttachAll(Invoices);
			// SystemOptions is a single entity, so it uses Attach rather than AttachAll.
			domainContext.SystemOptions.Attach(SystemOptions);
			domainContext.Customers.AttachAll(Customers);
			domainContext.CustomerLocations.AttachAll(CustomerLocations);
			domainContext.Suppliers.AttachAll(Suppliers);
			domainContext.PriceGroups.AttachAll(PriceGroups);
			domainContext.DocumentFormats.AttachAll(DocumentFormats);
			domainContext.RecurringInvoices.AttachAll(RecurringInvoices);
			domainContext.InvoiceLines.AttachAll(InvoiceLines);
			domainContext.InvoiceTaxTotals.AttachAll(InvoiceTaxTotals);
			domainContext.InvoicePayments.AttachAll(InvoicePayments);
			domainContext.InvoiceNotes.AttachAll(InvoiceNotes);
			domainContext.InvoiceNoteAttachments.AttachAll(InvoiceNoteAttachments);
			domainContext.InvoiceJobs.AttachAll(InvoiceJobs);
			domainContext.InvoicePaymentMethods.AttachAll(InvoicePaymentMethods);
			domainContext.Products.AttachAll(Products);
			domainContext.ProductPrices.AttachAll(ProductPrices);
			domainContext.WorkTypes.AttachAll(WorkTypes);
			domainContext.WorkTypeRates.AttachAll(WorkTypeRates);
			domainContext.Jobs.AttachAll(Jobs);
			domainContext.JobNoteAttachments.AttachAll(JobNoteAttachments);
			domainContext.TimesheetEntries.AttachAll(TimesheetEntries);
			domainContext.JobProducts.AttachAll(JobProducts);
			domainContext.JobMiscCosts.AttachAll(JobMiscCosts);
			domainContext.ScheduleItems.AttachAll(ScheduleItems);
			domainContext.InvoiceCreditNoteAllocations.AttachAll(InvoiceCreditNoteAllocations);

			foreach (var invoice in AttachedInvoices)
			{
				domainContext.InvoiceLines.DetachAll(invoice.InvoiceLines.Where(item => !InvoiceLines.Any(newItem => newItem.Id == item.Id)).ToList());
				domainContext.InvoiceTaxTotals.DetachAll(invoice.InvoiceTaxTotals.Where(item => !InvoiceTaxTotals.Any(newItem => newItem.Id == item.Id)).ToList());
				domainContext.InvoicePayments.DetachAll(invoice.InvoicePayments.Where(item => !InvoicePayments.Any(newItem => newItem.Id == item.Id)).ToList());
				domainContext.InvoiceNotes.DetachAll(invoice.InvoiceNotes.Where(item => !InvoiceNotes.Any(newItem => newItem.Id == item.Id)).ToList());
				domainContext.InvoiceNoteAttachments.DetachAll(invoice.InvoiceNoteAttachments.Where(item => !InvoiceNoteAttachments.Any(newItem => newItem.Id == item.Id)).ToList());
				domainContext.InvoiceJobs.DetachAll(invoice.InvoiceJobs.Where(item => !InvoiceJobs.Any(newItem => newItem.Id == item.Id)).ToList());
				domainContext.InvoiceCreditNoteAllocations.DetachAll(invoice.InvoiceCreditNoteAllocations.Where(item => !InvoiceCreditNoteAllocations.Any(newItem => newItem.Id == item.Id)).ToList());

				// Loaded is called only after this invoice's children are pruned, so it sees just
				// the items that were received.
				invoice.Loaded(domainContext);
			}

			// Totals are refreshed in a separate pass, after every invoice has been pruned and
			// loaded.
			AttachedInvoices.ForEach(i => i.UpdateTotalItems());
		}
	}
}
