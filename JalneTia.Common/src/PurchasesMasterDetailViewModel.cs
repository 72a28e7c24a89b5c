/*
 * View model for the purchases page. It builds a PurchasesMasterDetailListViewModel inside a
 * master/detail container and passes loading, dismissal checks and filter requests on to it.
 */
namespace JalneTia
{
    public class PurchasesMasterDetailViewModel : ViewModel
    {
        public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey => Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Purchases;

        private PurchasesMasterDetailListViewModel _purchaseOrderListViewModel;

        /// <summary>
        /// The View must implement IMasterDetailWorkspaceContainer, or the cast throws. Both
        /// workspaces point back to the container before the list is pushed with no animation.
        /// </summary>
        public PurchasesMasterDetailViewModel(IWorkspace workspace) : base(workspace)
        {
            var workspaceContainerView = (IMasterDetailWorkspaceContainer)this.View;
            _purchaseOrderListViewModel = new PurchasesMasterDetailListViewModel(workspaceContainerView.MasterWorkspace, workspaceContainerView.DetailWorkspace);
            _purchaseOrderListViewModel.Workspace.WorkspaceContainerView = workspaceContainerView;
            _purchaseOrderListViewModel.DetailWorkspace.WorkspaceContainerView = workspaceContainerView;
            _purchaseOrderListViewModel.PushViewOnToWorkspace(TransitionAnimation.None);
        }

        protected override void OnLoadDefaultData()
        {
            _purchaseOrderListViewModel.LoadDefaultData();
        }

        protected override bool OnCanDismissView()
        {
            return _purchaseOrderListViewModel.CanDismissView();
        }

        /// <summary>
        /// Unlike the jobs page, this does not ask the detail workspace's views first; the list
        /// view model alone decides.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            return _purchaseOrderListViewModel.DismissViewRequested(requestor);
        }

        public void GetPurchases(PurchasesListFilter filter)
        {
            _purchaseOrderListViewModel.GetPurchases(filter);
        }

    }
}
