/*
 * Carries a page of invoices with their customers, locations and recurring invoices, plus optional
 * full detail for one invoice, and attaches them all to a MellatraDomainContext in one call.
 */
using System.Collections.Generic;

namespace JalneTia
{
	public class InvoiceListData
	{
		public List<InvoiceEntity> Invoices { get; set; }
		public List<CustomerEntity> Customers { get; set; }
		public List<CustomerLocationEntity> CustomerLocations { get; set; }
		public List<RecurringInvoiceEntity> RecurringInvoices { get; set; }
		public InvoiceDetailData FirstInvoiceDetailData { get; set; }
		public int TotalInvoices { get; set; }

		public IEnumerable<InvoiceEntity> AttachedInvoices { get; private set; }

		public void AttachToDomainContext(MellatraDomainContext domainContext)
		{
			AttachedInvoices = domainContext.Invoices.AttachAll(Invoices);
			domainContext.Customers.AttachAll(Customers);
			domainContext.CustomerLocations.AttachAll(CustomerLocations);
			domainContext.RecurringInvoices.AttachAll(RecurringInvoices);
			// Detail data may be absent. When present, it attaches after the list entities and
			// runs its own pruning and total updates on the same context.
			if (FirstInvoiceDetailData != null) FirstInvoiceDetailData.AttachToDomainContext(domainContext);
		}
	}
}
