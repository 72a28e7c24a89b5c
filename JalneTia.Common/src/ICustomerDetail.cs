/*
 * Starts adding a customer with an optional name and passes the new CustomerEntity to a callback.
 */
using System;

namespace JalneTia
{
    public interface ICustomerDetail
    {
        void AddNew(Action<CustomerEntity> callback, string customerName = null);
    }
}
