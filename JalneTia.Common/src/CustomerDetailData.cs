/*
 * Bundles one fetch of customer detail (options, customers, locations, notes, attachments, and
 * optional job, invoice and estimate lists) and merges it into a domain context. Attaching runs
 * first. Then, for each attached customer, any related item already held in the context but absent
 * from the new lists is detached. This makes the context mirror the latest fetch before the
 * customer's Loaded hook runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class CustomerDetailData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }
        public List<CustomerNoteEntity> CustomerNotes { get; set; }
        public List<CustomerNoteAttachmentEntity> CustomerNoteAttachments { get; set; }

        public JobListData Jobs { get; set; }
        public InvoiceListData Invoices { get; set; }
        public EstimateListData Estimates { get; set; }

        /// <summary>
        /// Null until AttachToDomainContext runs; after that it holds the result of attaching
        /// Customers.
        /// </summary>
        public IEnumerable<CustomerEntity> AttachedCustomers { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedCustomers = domainContext.Customers.AttachAll(Customers);
            domainContext.SystemOptions.Attach(SystemOptions);
            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
            domainContext.CustomerNotes.AttachAll(CustomerNotes);
            domainContext.CustomerNoteAttachments.AttachAll(CustomerNoteAttachments);
            if (Jobs != null)
                Jobs.AttachToDomainContext(domainContext, false);
            if (Invoices != null)
                Invoices.AttachToDomainContext(domainContext);
            if (Estimates != null)
                Estimates.AttachToDomainContext(domainContext);

            // Pruning must follow the attach calls so that it compares against the new data. For
            // example, if a customer's notes in the context are A and B but CustomerNotes holds
            // only A, note B is detached.
            foreach (var customer in AttachedCustomers)
            {
                domainContext.CustomerNotes.DetachAll(customer.CustomerNotes.Where(item => !CustomerNotes.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.CustomerNoteAttachments.DetachAll(customer.CustomerNoteAttachments.Where(item => !CustomerNoteAttachments.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.CustomerLocations.DetachAll(customer.CustomerLocations.Where(item => !CustomerLocations.Any(newItem => newItem.Id == item.Id)).ToList());
                // Jobs, invoices and estimates are pruned only when that list was sent, so a
                // missing list leaves the existing items untouched.
                if (Jobs != null)
                    domainContext.Jobs.DetachAll(customer.Jobs.Where(item => !Jobs.Jobs.Any(newItem => newItem.Id == item.Id)).ToList());
                if (Invoices != null)
                    domainContext.Invoices.DetachAll(customer.Invoices.Where(item => !Invoices.Invoices.Any(newItem => newItem.Id == item.Id)).ToList());
                if (Estimates != null)
                    domainContext.Estimates.DetachAll(customer.Estimates.Where(item => !Estimates.Estimates.Any(newItem => newItem.Id == item.Id)).ToList());

                customer.Loaded(domainContext);
            }
        }
    }
}
