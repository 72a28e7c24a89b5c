/*
 * Runs the customer add flow and hands the saved customer to a callback supplied through AddNew.
 */
using System;

namespace JalneTia
{
    public class CustomerQuickSetupViewModel : CustomerDetailViewModel, ICustomerDetail
    {
        private Action<CustomerEntity> _callback;

        public CustomerQuickSetupViewModel(IWorkspace workspace) : base(workspace, null)
        {
        }

        public void AddNew(Action<CustomerEntity> callback, string customerName = null)
        {
            _callback = callback;
            AddNew(customerName);
        }

        public async void Save()
        {
            // this is expected, Save can be called before validation has passed
            if (!await Save(true))
                return;

            _callback?.Invoke(Customer);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Dismissals the view model asks for itself go ahead. Any other requestor starts a
            // save and is refused, and the callback runs only if the save succeeds.
            if (requestor == this)
                return true;

            Save();
            return false;
        }
    }
}
