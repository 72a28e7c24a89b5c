using System;

namespace JalneTia
{
    /// <summary>
    /// First step of a new invoice: search for the customer, or add one, and hand it to the
    /// caller.
    /// </summary>
    public class NewInvoiceViewModel : SearchableSelectItemViewModel<CustomerEntity>
    {
        public NewInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
            ItemDisplayMember = nameof(CustomerEntity.CustomerName);
        }

        public bool AllowSelectCustomer { get; set; } = true;

        public void BeginSelectCustomer(Action<CustomerEntity> customerSelected)
        {
            BeginSelectItem(AppStrings.SearchForCustomer, ItemDisplayMember, async (searchText, done) =>
                done(await SearchRequests.SearchForCustomer(searchText)), customerSelected);
        }

        public void AddNewCustomer(string customerName)
        {
            new CustomerQuickSetupViewModel(CurrentWorkspace).AddNew(customer =>
            {
                if (customer != null)
                    SelectItemCompleted(false, customer);
            }, customerName);
        }
    }
}
