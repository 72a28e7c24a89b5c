
/*
 * Holds the one setting, the filter, that the customer match list reads and writes through the
 * list settings interface.
 */
namespace JalneTia
{
    public class CustomerMatchListViewModelSettings : IListSettings<CustomerMatchListFilter>
    {
        public CustomerMatchListViewModelSettings()
        {
            // New settings default to matching existing customers.
            Filter = CustomerMatchListFilter.UsingExistingCustomer;
        }
        public CustomerMatchListFilter Filter { get; set; }
    }
}
