/*
 * View model for the jobs page. It builds a JobMasterDetailListViewModel inside a master/detail
 * container, then passes loading, filtering, new-job and dismissal requests on to it.
 */
using Mellatra.Core.Application.Jobs.Enumerations;

namespace JalneTia
{
    public class JobMasterDetailViewModel : ViewModel
    {
        public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey => Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Jobs;

        private JobMasterDetailListViewModel _jobListViewModel;

        public JobMasterDetailViewModel(IWorkspace workspace) : base(workspace)
        {
            // The base class's View must implement IMasterDetailWorkspaceContainer, or this cast
            // throws. The list view model gets the master and detail workspaces, both workspaces
            // point back to the same container, and the list is then pushed with no animation.
            var workspaceContainerView = (IMasterDetailWorkspaceContainer)this.View;
            _jobListViewModel = new JobMasterDetailListViewModel(workspaceContainerView.MasterWorkspace, workspaceContainerView.DetailWorkspace);
            _jobListViewModel.Workspace.WorkspaceContainerView = workspaceContainerView;
            _jobListViewModel.DetailWorkspace.WorkspaceContainerView = workspaceContainerView;
            _jobListViewModel.PushViewOnToWorkspace(TransitionAnimation.None);
        }

        protected override void OnLoadDefaultData()
        {
            _jobListViewModel.LoadDefaultData();
        }

        protected override bool OnCanDismissView()
        {
            return _jobListViewModel.CanDismissView();
        }

        /// <summary>
        /// Every view in the detail workspace is asked first, and the first one that returns false
        /// vetoes the dismissal. A null view or view model gives a null result, which does not
        /// veto. The list view model only decides once all detail views have agreed.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            // Ask all Views in the Detail Workspace to dismiss themselves
            if (this.DetailWorkspace != null && this.DetailWorkspace.Views != null)
            {
                foreach (IView view in this.DetailWorkspace.Views)
                {
                    bool? result = view?.ViewModel?.DismissViewRequested(requestor);
                    if (result == false) return false;
                }
            }

            // Let the JobListViewModel ask its Workspace Views to dismiss themselves
            return _jobListViewModel.DismissViewRequested(requestor);
        }

        public void GetJobs(JobListFilter filter)
        {
            _jobListViewModel.GetJobsByFilter(filter);
        }

        public void LoadDefaultDataAndAddNewJob()
        {
            _jobListViewModel.LoadDefaultDataAndAddNewJob();
        }


    }
}
