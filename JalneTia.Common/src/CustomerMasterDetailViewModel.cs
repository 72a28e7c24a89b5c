/*
 * Hosts the customer list in a master-detail container and forwards loading, dismissal and
 * customer queries to that list view model, which is given both the master and the detail
 * workspaces.
 */
namespace JalneTia
{
    public class CustomerMasterDetailViewModel : ViewModel
    {
        CustomerMasterDetailListViewModel _customerListViewModel;

        public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey
        {
            get
            {
                return Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Customers;
            }
        }

        public CustomerMasterDetailViewModel(IWorkspace workspace) 
            : base(workspace)
        {
            // View must implement IMasterDetailWorkspaceContainer, otherwise this cast throws
            // InvalidCastException during construction.
            var masterDetailWorkspaceContainer = (IMasterDetailWorkspaceContainer)View;

            _customerListViewModel = new CustomerMasterDetailListViewModel(masterDetailWorkspaceContainer.MasterWorkspace, masterDetailWorkspaceContainer.DetailWorkspace);
            // Both the list's own workspace and its detail workspace are given the container
            // before the list is pushed without animation.
            _customerListViewModel.Workspace.WorkspaceContainerView = masterDetailWorkspaceContainer;
            _customerListViewModel.DetailWorkspace.WorkspaceContainerView = masterDetailWorkspaceContainer;
            _customerListViewModel.PushViewOnToWorkspace(TransitionAnimation.None);
        }

        protected override void OnLoadDefaultData()
        {
            _customerListViewModel.LoadDefaultData();
        }

        protected override bool OnCanDismissView()
        {
            return _customerListViewModel.CanDismissView();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            return _customerListViewModel.DismissViewRequested(requestor);
        }


        public void GetCustomers(CustomerListFilter filter)
        {
            // The task is discarded, so this returns before the customers arrive and any exception
            // stays with the list view model's task.
            _ = _customerListViewModel.GetCustomersAsync(filter);
        }

        public void LoadDefaultDataAndAddNewCustomer()
        {
            _customerListViewModel.LoadDefaultDataAndAddNewCustomer();
        }
    }
}
