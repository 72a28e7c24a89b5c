/*
 * Estimate list view model that drives a separate detail workspace beside the list. Each edit or
 * add builds a fresh EstimateMasterDetailDetailViewModel through CreateDetailViewModel, which
 * first unhooks and drops the previous one. _detailViewModel holds the current detail, and
 * SelectedEstimateId follows the estimate it shows. Replacing the detail first requires the detail
 * workspace to allow clearing its views. Reloading with clear opens the first estimate or empties
 * the detail workspace, and dismissal checks go to the current detail view model.
 */
using Mellatra.Core;
using JalneTia.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
	public class EstimateMasterDetailListViewModel : EstimateListViewModel, IMasterDetailListViewModel
	{
        #region Variables
        /// <summary>
        /// Current detail view model. It is null after ClearDetailViewModel, and stays null while
        /// AddNewEstimate awaits AddNew.
        /// </summary>
        private IEstimateDetail _detailViewModel;
        #endregion

        public EstimateMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
		{
            DetailWorkspace = detailWorkspace;
        }

        public override async void EditEstimate(EstimateEntity estimate)
        {
            if (!CanClearDetail())
                return;

            await DoEditEstimate(estimate, true);
        }

        /// <summary>
        /// Stops when the detail cannot be cleared or AlertIfCurrentCompanySubscriptionOverdue
        /// returns true. The new view model is stored only after AddNew completes.
        /// </summary>
        public override async void AddNewEstimate()
        {
            if (!CanClearDetail() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            IEstimateDetail detailViewModel = CreateDetailViewModel();
            await detailViewModel.AddNew();
            SelectedEstimateId = detailViewModel.Estimate?.Id;
            _detailViewModel = detailViewModel;
        }

        public override bool CanChangeSelectedEstimate()
        {
            return CanClearDetail();
        }

        private async Task DoEditEstimate(EstimateEntity estimate, bool getEstimateDetail)
        {
            // The view model is stored before Edit is awaited, so the identity check below can
            // tell whether a later edit replaced it meanwhile. Only the latest edit sets
            // SelectedEstimateId.
            IEstimateDetail detailViewModel = _detailViewModel = CreateDetailViewModel();
            await detailViewModel.Edit(estimate, getEstimateDetail);
            if (_detailViewModel == detailViewModel)
                SelectedEstimateId = detailViewModel.Estimate?.Id;
        }

        /// <summary>
        /// Needs a non-empty Estimates, which GetEstimates checks. It reuses the loaded estimate
        /// without fetching its detail, then sets the selection from whichever detail view model is
        /// current.
        /// </summary>
        private async void EditFirstEstimate()
        {
            var firstEstimate = Estimates.First();
            await DoEditEstimate(firstEstimate, false);
            if (_detailViewModel != null)
                SelectedEstimateId = _detailViewModel.Estimate?.Id;
        }

        /// <summary>
        /// Returns false without reloading while the detail workspace cannot be cleared. With clear
        /// set, after loading it opens the first estimate, or empties the detail workspace for an
        /// empty list.
        /// </summary>
        protected override async Task<bool> GetEstimates(bool clear, bool showPageLoading = true)
        {
            if (!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }

            var result = await base.GetEstimates(clear, showPageLoading);
            if (clear)
            {
                // EditFirstEstimate is async void, so this method returns before that edit
                // finishes.
                if (Estimates.Count > 0)
                    EditFirstEstimate();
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
            if (_detailViewModel == null)
                return true;

            return _detailViewModel.CanDismissView();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if (_detailViewModel == null)
                return true;

            return _detailViewModel.DismissViewRequested(requestor);
        }

        /// <summary>
        /// True when the detail workspace can clear its views. Otherwise it calls ClearViews with
        /// this list as requestor and returns false, so the caller aborts.
        /// </summary>
        private bool CanClearDetail()
        {
            if (!DetailWorkspace.CanClearViews())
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
            if (_detailViewModel != null)
            {
                _detailViewModel.Saved -= HandleEmptyDetailWorkspace;
                _detailViewModel.Cancelled -= HandleEmptyDetailWorkspace;
                _detailViewModel.Deleted -= HandleEmptyDetailWorkspace;
                _detailViewModel = null;
            }
        }
        /// <summary>
        /// Clearing first keeps at most one detail view model subscribed. The new one shares the
        /// Estimates list and has no parent.
        /// </summary>
        private IEstimateDetail CreateDetailViewModel()
        {
            ClearDetailViewModel();
            IEstimateDetail vm = new EstimateMasterDetailDetailViewModel(DetailWorkspace, Estimates, null);
            vm.Saved += HandleEmptyDetailWorkspace;
            vm.Cancelled += HandleEmptyDetailWorkspace;
            vm.Deleted += HandleEmptyDetailWorkspace;
            return vm;
        }

        /// <summary>
        /// Clears the selection only when a save, cancel or delete leaves the detail workspace
        /// without a view while estimates remain.
        /// </summary>
        private void HandleEmptyDetailWorkspace(object sender, EventArgs e)
        {
            if (DetailWorkspace.CurrentView == null && Estimates.Count != 0)
                SelectedEstimateId = null;
        }

        protected override void CreateNewEstimateTemplate()
        {
            var templateViewModel = new NewItemTemplateViewModel<EstimateTemplateEntity, EstimateEntity>(DetailWorkspace, null, null);
            templateViewModel.AddNewTemplate();
            SendAnalyticsEvent(new AnalyticsEvent() { Category = "QuoteList", Label = "CreateNewTemplate", Action = "Click" });
        }

        /// <summary>
        /// Stops if the open detail refuses dismissal. Otherwise it empties the detail workspace
        /// and the selection, pushes the template list onto the main workspace, loads it and edits
        /// its first template.
        /// </summary>
        protected override async void ManageEstimateTemplates()
        {
            if (!OnCanDismissView())
            {
                return;
            }
            ClearDetailWorkspace();
            SelectedEstimateId = null;
            EstimateTemplateListViewModel viewModel = new EstimateTemplateListViewModel(Workspace, DetailWorkspace);
            viewModel.PushViewOnToWorkspace(TransitionAnimation.Slide);
            await viewModel.LoadData();
            await viewModel.EditFirstTemplate();

            SendAnalyticsEvent(new AnalyticsEvent() { Category = "QuoteList", Label = "ViewManageTemplates", Action = "Click" });
        }
    }
}
