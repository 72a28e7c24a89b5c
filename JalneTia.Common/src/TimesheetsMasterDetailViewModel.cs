/*
 * View model for the timesheets page. It builds a TimesheetsMasterDetailListViewModel inside a
 * master/detail container and passes loading and dismissal decisions on to it.
 */
namespace JalneTia
{
    public class TimesheetsMasterDetailViewModel : ViewModel
    {
        public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey => Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Timesheets;

        private TimesheetsMasterDetailListViewModel _timesheetsViewModel;

        /// <summary>
        /// The View must implement IMasterDetailWorkspaceContainer, or the cast throws. Both
        /// workspaces point back to the container before the list is pushed with no animation.
        /// </summary>
        public TimesheetsMasterDetailViewModel(IWorkspace workspace) : base(workspace)
        {
            var workspaceContainerView = (IMasterDetailWorkspaceContainer)this.View;
            _timesheetsViewModel = new TimesheetsMasterDetailListViewModel(workspaceContainerView.MasterWorkspace, workspaceContainerView.DetailWorkspace);
            _timesheetsViewModel.Workspace.WorkspaceContainerView = workspaceContainerView;
            _timesheetsViewModel.DetailWorkspace.WorkspaceContainerView = workspaceContainerView;
            _timesheetsViewModel.PushViewOnToWorkspace(TransitionAnimation.None);
        }

        protected override void OnLoadDefaultData()
        {
            _timesheetsViewModel.LoadDefaultData();
        }

        protected override bool OnCanDismissView()
        {
            return _timesheetsViewModel.CanDismissView();
        }

        /// <summary>
        /// The list view model alone decides; the detail workspace's views are not asked first, as
        /// they are on the jobs page.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            return _timesheetsViewModel.DismissViewRequested(requestor);
        }
    }
}
