/*
 * Carries one page of estimates with the overall estimate count, the customers and customer
 * locations they refer to, and optionally the first estimate's full detail. Attaching records the
 * estimates, customers and locations, then hands the context to that detail when it is present.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class EstimateListData
    {
        public List<EstimateEntity> Estimates { get; set; }

        public List<CustomerEntity> Customers { get; set; }

        public List<CustomerLocationEntity> CustomerLocations { get; set; }

        public EstimateDetailData FirstEstimateDetailData { get; set; }

        #region Paging

        public int TotalEstimates { get; set; }

        #endregion

        public IEnumerable<EstimateEntity> AttachedEstimates { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedEstimates = domainContext.Estimates.AttachAll(Estimates);

            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);

            if (FirstEstimateDetailData != null)
            {
                FirstEstimateDetailData.AttachToDomainContext(domainContext);
            }
        }
    }
}
