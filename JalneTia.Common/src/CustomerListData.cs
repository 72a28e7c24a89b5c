/*
 * Carries one page of customers, the overall customer count and, optionally, the first customer's
 * detail. Attaching records the customers, then passes the context on to that detail when it is
 * present.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class CustomerListData
    {
        public List<CustomerEntity> Customers { get; set; }

        public CustomerDetailData FirstCustomerDetailData { get; set; }

        #region Paging

        public int TotalCustomers { get; set; }

        #endregion

        public IEnumerable<CustomerEntity> AttachedCustomers { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedCustomers = domainContext.Customers.AttachAll(Customers);

            if (FirstCustomerDetailData != null)
            {
                FirstCustomerDetailData.AttachToDomainContext(domainContext);
            }
        }
    }
}
