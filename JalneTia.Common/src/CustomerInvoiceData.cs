/*
 * Bundles a customer's job and estimate lists, attaches both to a domain context, and exposes the
 * entities that each list attached.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class CustomerInvoiceData
    {
        public JobListData Jobs { get; set; }

        public EstimateListData Estimates { get; set; }

        public IEnumerable<JobEntity> AttachedJobs { get; private set; }

        public IEnumerable<EstimateEntity> AttachedEstimates { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // Jobs are attached with detachDeletedEntities set to false, while Estimates uses that
            // method's default. Both lists must be non-null at this point.
            Jobs.AttachToDomainContext(domainContext, detachDeletedEntities: false);
            AttachedJobs = Jobs.AttachedJobs;

            Estimates.AttachToDomainContext(domainContext);
            AttachedEstimates = Estimates.AttachedEstimates;
        }
    }
}
