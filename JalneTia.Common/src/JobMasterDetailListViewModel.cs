/*
 * Job list view model that drives a separate detail workspace beside the list. Each edit or add
 * builds a fresh JobMasterDetailDetailViewModel via CreateDetailViewModel, which first unhooks and
 * drops the previous one. _detailViewModel holds the current detail, and SelectedJobId follows the
 * job shown. Any replacement first needs the detail workspace to allow clearing its views.
 * Reloading with clear opens the first job or empties the detail workspace, and dismissal checks
 * go to the current detail view model.
 */
using System;
using Mellatra.Core;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    public class JobMasterDetailListViewModel : JobListViewModel, IMasterDetailListViewModel
    {
        #region Variables
        /// <summary>
        /// Current detail view model. It is null after ClearDetailViewModel, and stays null while
        /// AddNewJob awaits AddNew.
        /// </summary>
        private JobDetailViewModel _detailViewModel;
        #endregion

		public JobMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
		{
            DetailWorkspace = detailWorkspace;
        }

        /// <summary>
        /// Returns DoEditJob's task with full detail fetched, so callers can await the whole edit.
        /// </summary>
        public override Task EditJob(JobEntity job)
        {
           return DoEditJob(job, true);
        }

        /// <summary>
        /// Stops when the detail cannot be cleared or AlertIfCurrentCompanySubscriptionOverdue
        /// returns true. The new view model is stored only after AddNew completes.
        /// </summary>
        public override async Task AddNewJob()
        {
            if (!CanClearDetail() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            JobDetailViewModel detailViewModel = CreateDetailViewModel();
            await detailViewModel.AddNew();
            SelectedJobId = detailViewModel?.Job?.Id;
            _detailViewModel = detailViewModel;
        }

        public override bool CanChangeSelectedJob()
        {
            return CanClearDetail();
        }

        private async Task DoEditJob(JobEntity job, bool getJobDetail)
        {
            if (!CanClearDetail())
                return;

            // The view model is stored before Edit is awaited. The identity check below lets only
            // the most recent edit set SelectedJobId.
            var detailViewModel = _detailViewModel = CreateDetailViewModel();
            await detailViewModel.Edit(job, getJobDetail);
            if (_detailViewModel == detailViewModel)
                SelectedJobId = detailViewModel.Job?.Id;
        }

        /// <summary>
        /// DoEditJob is not awaited, so SelectedJobId takes the first job's Id at once, before that
        /// job's Edit finishes. It needs a non-empty Jobs, which GetJobs checks.
        /// </summary>
        private void EditFirstJob()
        {
            var firstJob = Jobs.First();
            DoEditJob(firstJob, false);
            SelectedJobId = firstJob?.Id;
        }

        /// <summary>
        /// Returns a result with Success false, without reloading, while the detail workspace
        /// cannot be cleared. With clear set, it then opens the first job, or empties the detail
        /// workspace when the list is empty.
        /// </summary>
        protected override async Task<GetJobResult> GetJobs(bool clear, bool showPageLoading = true)
        {
            if(!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return new GetJobResult() { Success = false};
            }

            var result = await base.GetJobs(clear, showPageLoading);
            if(clear)
            {
                if(Jobs.Count > 0)
                    EditFirstJob();
                else
                {
                    ClearDetailWorkspace();
                }
            }

            return result;
        }

        /// <summary>
        /// Dismissal is allowed with no detail open; otherwise the open detail view model decides,
        /// here and in OnDismissViewRequested.
        /// </summary>
        protected override bool OnCanDismissView()
        {
            if(_detailViewModel == null)
                return true;

            return _detailViewModel.CanDismissView();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if(_detailViewModel == null)
                return true;

            return _detailViewModel.DismissViewRequested(requestor);
        }

        /// <summary>
        /// True when the detail workspace can clear its views. Otherwise it calls ClearViews with
        /// this list as requestor and returns false.
        /// </summary>
        private bool CanClearDetail()
        {
            if(!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }
            return true;
        }

        private void ClearDetailWorkspace()
        {
            ClearDetailViewModel();
            DetailWorkspace.ClearViews(this);
        }

        /// <summary>
        /// Unhooking the three handlers keeps a replaced view model from changing this list's
        /// selection.
        /// </summary>
        private void ClearDetailViewModel()
        {
            if(_detailViewModel != null)
            {
                _detailViewModel.Saved -= HandleEmptyDetailWorkspace;
                _detailViewModel.Cancelled -= HandleEmptyDetailWorkspace;
                _detailViewModel.Deleted -= HandleEmptyDetailWorkspace;
                _detailViewModel = null;
            }
        }

        /// <summary>
        /// Clearing first keeps at most one detail view model subscribed. The new one shares the
        /// Jobs collection and has no parent.
        /// </summary>
        private JobDetailViewModel CreateDetailViewModel()
        {
            ClearDetailViewModel();
            JobDetailViewModel vm = new JobMasterDetailDetailViewModel(DetailWorkspace, Jobs, null);
            vm.Saved += HandleEmptyDetailWorkspace;
            vm.Cancelled += HandleEmptyDetailWorkspace;
            vm.Deleted += HandleEmptyDetailWorkspace;
            return vm;
        }

        /// <summary>
        /// Clears the selection when a save, cancel or delete leaves the detail workspace empty
        /// while jobs remain.
        /// </summary>
        private void HandleEmptyDetailWorkspace(object sender, EventArgs e)
        {
            if (DetailWorkspace.CurrentView == null && Jobs.Count != 0)
                SelectedJobId = null;
        }

        protected override void CreateNewJobTemplate()
        {
            var templateViewModel = new NewItemTemplateViewModel<JobTemplateEntity, JobEntity>(DetailWorkspace, null, null);
            templateViewModel.AddNewTemplate();
            SendAnalyticsEvent(new AnalyticsEvent() { Category = "JobList", Label = "CreateNewTemplate", Action = "Click" });
        }

        /// <summary>
        /// Stops if the open detail refuses dismissal. Otherwise it empties the detail workspace
        /// and the selection, pushes the template list, loads it and edits its first template.
        /// </summary>
        protected override async void ManageJobTemplates()
        {
            if (!OnCanDismissView())
            {
                return;
            }
            ClearDetailWorkspace();
            SelectedJobId = null;
            JobTemplateListViewModel viewModel = new JobTemplateListViewModel(Workspace, DetailWorkspace);
            viewModel.PushViewOnToWorkspace(TransitionAnimation.Slide);
            await viewModel.LoadData();
            await viewModel.EditFirstTemplate();

            SendAnalyticsEvent(new AnalyticsEvent() { Category = "JobList", Label = "ViewManageTemplates", Action = "Click" });
        }
    }
}
