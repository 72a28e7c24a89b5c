/*
 * Supplier list view model that drives a separate detail workspace beside the list. Each edit or
 * add builds a fresh SupplierMasterDetailDetailViewModel via CreateDetailViewModel, which first
 * unhooks and drops the previous one. _detailViewModel holds the current detail, and
 * SelectedSupplierId follows the supplier shown. Reloading with clear opens the first supplier or
 * empties the detail workspace. A supplier saved after an add can also reload the list or switch
 * the filter back to Active.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core;
using JalneTia.Common;

namespace JalneTia
{
	public class SupplierMasterDetailListViewModel : SupplierListViewModel, IMasterDetailListViewModel
	{
        #region Variables
        /// <summary>
        /// Current detail view model. It is null after ClearDetailViewModel, and stays null while
        /// AddNewSupplier awaits AddNew.
        /// </summary>
        private SupplierDetailViewModel _detailViewModel;
        #endregion

        public SupplierMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
        {
            DetailWorkspace = detailWorkspace;
        }

        /// <summary>
        /// DoEditSupplier is async void, so this returns before the edit finishes.
        /// </summary>
        public override void EditSupplier(SupplierEntity supplier)
        {
            DoEditSupplier(supplier, true);
        }
        /// <summary>
        /// supplierName, possibly null, is handed to AddNew. The method stops when the detail
        /// cannot be cleared or AlertIfCurrentCompanySubscriptionOverdue returns true.
        /// </summary>
        public override async Task AddNewSupplier(string supplierName = null)
        {
            if (!CanClearDetail() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            SupplierDetailViewModel detailViewModel = CreateDetailViewModel();
            await detailViewModel.AddNew(supplierName);
            SelectedSupplierId = detailViewModel.Supplier?.Id;
            _detailViewModel = detailViewModel;
            // On save, the suppliers reload when the Active filter shows exactly one supplier. An
            // Archived filter is switched to Active.
            _detailViewModel.Saved += async (s, e) =>
            {
                if (Filter == SupplierListFilter.Active && Suppliers.Count == 1)
                    await RefreshSuppliers();
                if(Filter == SupplierListFilter.Archived)
                {
                    Filter = SupplierListFilter.Active;
                }
            };
        }

        public override bool CanChangeSelectedSupplier()
        {
            return CanClearDetail();
        }

        private async void DoEditSupplier(SupplierEntity supplier, bool getSupplierDetail)
        {
            // Unlike CanClearDetail, a refusal here returns without calling ClearViews.
            if(!DetailWorkspace.CanClearViews())
                return;
                
            // The view model is stored before Edit is awaited. The identity check below lets only
            // the most recent edit set SelectedSupplierId.
            var detailViewModel = _detailViewModel = CreateDetailViewModel();
            await detailViewModel.Edit(supplier, getSupplierDetail);
            if (_detailViewModel == detailViewModel)
                SelectedSupplierId = detailViewModel.Supplier?.Id;
        }

        /// <summary>
        /// Needs a non-empty Suppliers, which GetSuppliers checks. The loaded supplier is reused
        /// without fetching its detail.
        /// </summary>
        private void EditFirstSupplier()
        {
            var firstSupplier = Suppliers.First();
            DoEditSupplier(firstSupplier, false);
        }

        /// <summary>
        /// Returns false without reloading while the detail workspace cannot be cleared. With clear
        /// set, it opens the first supplier, or empties the detail workspace for an empty list.
        /// </summary>
        protected override async Task<bool> GetSuppliers(bool clear, bool showPageLoading = true)
        {
            if(!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }
            var result = await base.GetSuppliers(clear, showPageLoading);
            if(clear)
            {
                if(Suppliers.Count > 0)
                    EditFirstSupplier();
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
        /// Detaches HandleEmptyDetailWorkspace from all three events before forgetting the view
        /// model.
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
        /// Suppliers collection.
        /// </summary>
        private SupplierDetailViewModel CreateDetailViewModel()
        {
            ClearDetailViewModel();
            SupplierDetailViewModel vm = new SupplierMasterDetailDetailViewModel(DetailWorkspace, Suppliers);
            vm.Saved += HandleEmptyDetailWorkspace;
            vm.Cancelled += HandleEmptyDetailWorkspace;
            vm.Deleted += HandleEmptyDetailWorkspace;
            return vm;
        }

        /// <summary>
        /// Clears the selection when a save, cancel or delete leaves the detail workspace empty
        /// while suppliers remain.
        /// </summary>
        private void HandleEmptyDetailWorkspace(object sender, EventArgs e)
        {
            if (DetailWorkspace.CurrentView == null && Suppliers.Count != 0)
                SelectedSupplierId = null;
        }       
    }
}
