/*
 * Attaches a nested estimate list payload to the domain context and exposes the estimates it
 * attached; Estimates must not be null.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class JobEstimateData
    {
        public EstimateListData Estimates { get; set; }

        public IEnumerable<EstimateEntity> AttachedEstimates { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            Estimates.AttachToDomainContext(domainContext);
            AttachedEstimates = Estimates.AttachedEstimates;
        }
    }
}
