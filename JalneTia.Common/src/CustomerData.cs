/*
 * Carries customers and their locations, attaches both to the default domain context, and keeps
 * the attached customers for callers.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class CustomerData
    {
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }

        /// <summary>
        /// Set only by AttachToDomainContext, so it stays null until that method runs.
        /// </summary>
        public IEnumerable<CustomerEntity> AttachedCustomers { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedCustomers = MellatraDomainContext.Default.Customers.AttachAll(Customers);
            MellatraDomainContext.Default.CustomerLocations.AttachAll(CustomerLocations);
        }
    }
}
