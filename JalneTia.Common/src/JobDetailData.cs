/*
 * Carries one job-detail payload of jobs plus their lookup and child entity lists, and merges it
 * into a MellatraDomainContext. AttachToDomainContext first attaches the jobs, then each
 * supporting list and the nested invoice, estimate, purchase-order and supplier-invoice payloads.
 * Only after that does it walk each attached job and detach children that the payload no longer
 * lists. That removal pass reads the job's own collections against the payload lists, so it has to
 * follow every attach. Each job is then told it has loaded, and staff caption change notifications
 * fire last, once all jobs are done.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class JobDetailData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        public List<JobEntity> Jobs { get; set; }
        public List<JobSubcontractorEntity> JobSubContractors { get; set; }
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }
        public List<JobStatusEntity> JobStatuses { get; set; }
        public List<PriceGroupEntity> PriceGroups { get; set; }
        public List<JobTypeEntity> JobTypes { get; set; }
        public List<JobType2Entity> JobType2s { get; set; }
        public List<JobTaskEntity> JobTasks { get; set; }
        public List<JobTaskStaffMemberEntity> JobTaskStaffMembers { get; set; }
        public List<JobStaffMemberEntity> JobStaffMembers { get; set; }
        public List<StaffMemberEntity> StaffMembers { get; set; }
        public List<JobTimerEntity> JobTimers { get; set; }
        public List<JobNoteEntity> JobNotes { get; set; }
        public List<JobNoteAttachmentEntity> JobNoteAttachments { get; set; }
        public List<ScheduleItemEntity> ScheduleItems { get; set; }
        public List<ScheduleItemSubContractorEntity> ScheduleItemSubContractors { get; set; }
        public List<JobProductEntity> JobProducts { get; set; }
        public List<ProductEntity> Products { get; set; }
        public List<ProductPriceEntity> ProductPrices { get; set; }
        public List<JobMiscCostEntity> JobMiscCosts { get; set; }
        public List<TimesheetEntryEntity> TimesheetEntries { get; set; }
        public List<InvoiceJobEntity> InvoiceJobs { get; set; }
        public List<FormEntity> Forms { get; set; }
        public List<JobServiceReportEntity> JobServiceReports { get; set; }
        public InvoiceListData Invoices { get; set; }
        public EstimateListData Estimates { get; set; }
        public PurchaseOrderListData PurchaseOrders { get; set; }
        public SupplierInvoiceListData SupplierInvoices { get; set; }

        /// <summary>
        /// Holds the sequence returned by the context's attach call for Jobs, which both the
        /// removal loop and the final notification pass iterate.
        /// </summary>
        public IEnumerable<JobEntity> AttachedJobs { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // Jobs go in first and their result is kept, because every later per-job step iterates
            // this sequence.
            AttachedJobs = domainContext.Jobs.AttachAll(Jobs);


            // System options are a single optional object, so a null payload value is skipped
            // rather than attached.
            if (SystemOptions != null)
                domainContext.SystemOptions.Attach(SystemOptions);

            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
            domainContext.Suppliers.AttachAll(Suppliers);
            domainContext.JobStatuses.AttachAll(JobStatuses);
            domainContext.PriceGroups.AttachAll(PriceGroups);
            domainContext.JobTypes.AttachAll(JobTypes);
            domainContext.JobType2s.AttachAll(JobType2s);
            domainContext.JobTasks.AttachAll(JobTasks);
            domainContext.JobTaskStaffMembers.AttachAll(JobTaskStaffMembers);
            domainContext.JobStaffMembers.AttachAll(JobStaffMembers);
            domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.JobTimers.AttachAll(JobTimers);
            domainContext.JobNotes.AttachAll(JobNotes);
            domainContext.JobNoteAttachments.AttachAll(JobNoteAttachments);
            domainContext.ScheduleItems.AttachAll(ScheduleItems);
            domainContext.ScheduleItemSubContractors.AttachAll(ScheduleItemSubContractors);
            domainContext.JobProducts.AttachAll(JobProducts);
            domainContext.Products.AttachAll(Products);
            domainContext.ProductPrices.AttachAll(ProductPrices);
            domainContext.JobMiscCosts.AttachAll(JobMiscCosts);
            domainContext.TimesheetEntries.AttachAll(TimesheetEntries);
            domainContext.InvoiceJobs.AttachAll(InvoiceJobs);
            domainContext.JobSubContractors.AttachAll(JobSubContractors);
            domainContext.JobServiceReports.AttachAll(JobServiceReports);
            domainContext.Forms.AttachAll(Forms);

            // The nested list payloads attach themselves through their own AttachToDomainContext,
            // each only when it is present.
            if (Invoices != null)
                Invoices.AttachToDomainContext(domainContext);

            if (Estimates != null)
                Estimates.AttachToDomainContext(domainContext);

            if (PurchaseOrders != null)
                PurchaseOrders.AttachToDomainContext(domainContext);

            if (SupplierInvoices != null)
                SupplierInvoices.AttachToDomainContext(domainContext);

            // For each job, any child whose Id is absent from the matching payload list is
            // detached, checked against the whole list rather than only that job's rows. For
            // example, a job holding tasks 1, 2 and 3 against a payload JobTasks of 1 and 3 loses
            // task 2. ToList evaluates each filter fully before DetachAll runs. Each check scans
            // the payload list once per child.
            foreach (var job in AttachedJobs)
            {
                domainContext.JobTasks.DetachAll(job.JobTasks.Where(item => !JobTasks.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobTaskStaffMembers.DetachAll(job.JobTaskStaffMembers.Where(item => !JobTaskStaffMembers.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobStaffMembers.DetachAll(job.JobStaffMembers.Where(item => !JobStaffMembers.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobTimers.DetachAll(job.JobTimers.Where(item => !JobTimers.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobNotes.DetachAll(job.JobNotes.Where(item => !JobNotes.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobNoteAttachments.DetachAll(job.JobNoteAttachments.Where(item => !JobNoteAttachments.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.ScheduleItems.DetachAll(job.ScheduleItems.Where(item => !ScheduleItems.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobProducts.DetachAll(job.JobProducts.Where(item => !JobProducts.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobMiscCosts.DetachAll(job.JobMiscCosts.Where(item => !JobMiscCosts.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.TimesheetEntries.DetachAll(job.TimesheetEntries.Where(item => !TimesheetEntries.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.InvoiceJobs.DetachAll(job.InvoiceJobs.Where(item => !InvoiceJobs.Any(newItem => newItem.Id == item.Id)).ToList());
                // Estimates, purchase orders and supplier invoices are pruned only when their list
                // payload arrived; without it, the job keeps whatever the context already held for
                // them.
                if (Estimates != null)
                    domainContext.Estimates.DetachAll(job.Estimates.Where(item => !Estimates.Estimates.Any(newItem => newItem.Id == item.Id)).ToList());
                if (PurchaseOrders != null)
                    domainContext.PurchaseOrders.DetachAll(job.PurchaseOrders.Where(item => !PurchaseOrders.PurchaseOrders.Any(newItem => newItem.Id == item.Id)).ToList());
                if (SupplierInvoices != null)
                    domainContext.SupplierInvoices.DetachAll(job.SupplierInvoices.Where(item => !SupplierInvoices.SupplierInvoices.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.JobSubContractors.DetachAll(job.JobSubcontractors.Where(item => !JobSubContractors.Any(newItem => newItem.Id == item.Id)).ToList());
                domainContext.Forms.DetachAll(job.Forms.Where(item => !Forms.Any(newItem => newItem.Id == item.Id)).ToList());
                // Loaded runs per job after its pruning, so it sees the job's children as they
                // stand after this payload.
                job.Loaded(domainContext);
            }
            // Caption notifications are raised in a separate pass after every job has been loaded,
            // not inside the loop.
            AttachedJobs.ForEach(i => i.RaiseStaffCaptionChanged());
        }
    }
}
