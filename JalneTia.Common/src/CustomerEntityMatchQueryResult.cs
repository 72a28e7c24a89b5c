/*
 * Carries the customers matched against a string, together with that string, and attaches the
 * customers to a domain context, keeping the attached results.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class CustomerEntityMatchQueryResult
    {
        public List<CustomerEntity> Customers { get; set; }
        public string MatchedString { get; set;  }

        public IEnumerable<CustomerEntity> AttachedCustomers { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedCustomers = domainContext.Customers.AttachAll(Customers);
        }
    }
}
