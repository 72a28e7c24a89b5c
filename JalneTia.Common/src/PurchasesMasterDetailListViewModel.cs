/*
 * Purchases list view model that drives a detail workspace for a mixed list of purchase orders and
 * supplier invoices. CreateDetailViewModel drops the previous detail view model and builds the
 * matching kind. _detailViewModel holds that detail, and SelectedEntityId follows the Key of the
 * purchase shown. Loading with clear awaits opening the first purchase or empties the detail
 * workspace, and dismissal checks go to the current detail view model.
 */
using Microsoft.Maui.Devices;
using System;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core;
using Microsoft.Maui.Controls;

namespace JalneTia
{
	public class PurchasesMasterDetailListViewModel : PurchasesListViewModel, IMasterDetailListViewModel
	{
		#region Variables
		/// <summary>
		/// Current detail view model, of either purchase kind, or null after ClearDetailViewModel.
		/// </summary>
		private PurchaseDetailViewModel _detailViewModel;
		#endregion

		public PurchasesMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
		{
			DetailWorkspace = detailWorkspace;
		}

		public override async void EditPurchase(Entity purchase)
        {
			await DoEditPurchase(purchase, true);
        }

		/// <summary>
		/// Stops when the detail cannot be cleared or AlertIfCurrentCompanySubscriptionOverdue
		/// returns true. The list's current PurchasesListMode decides which detail kind a new
		/// purchase gets.
		/// </summary>
		public override async void AddNewPurchase()
		{
			if (!CanClearDetail() || AlertIfCurrentCompanySubscriptionOverdue())
				return;

			var detailViewModel = CreateDetailViewModel(PurchasesListMode);
			await detailViewModel.AddNew();
			SelectedEntityId = detailViewModel.Purchase?.Key;
			_detailViewModel = detailViewModel;
		}

		public override bool CanChangeSelectedPurchase()
		{
			return CanClearDetail();
		}

		private async Task DoEditPurchase(Entity purchase, bool getPurchaseDetail)
		{
			// A PurchaseOrderEntity gets a purchase order detail; any other entity is treated as a
			// supplier invoice.
			var mode = purchase is PurchaseOrderEntity ? PurchasesListMode.PurchaseOrders : PurchasesListMode.SupplierInvoices;
			_detailViewModel = CreateDetailViewModel(mode);
			await _detailViewModel.Edit(purchase, getPurchaseDetail);
			SelectedEntityId = _detailViewModel.Purchase?.Key;
		}

		/// <summary>
		/// Needs a non-empty Purchases, which GetPurchases checks. The loaded purchase is reused
		/// without fetching its detail.
		/// </summary>
		private async Task EditFirstPurchase()
        {
			if (!CanClearDetail())
				return;

			var firstPurchase = Purchases.First();
			await DoEditPurchase(firstPurchase, false);
        }

		/// <summary>
		/// Returns false without reloading while the detail workspace cannot be cleared. Because
		/// EditFirstPurchase is awaited, a clear reload returns only after the first purchase is
		/// open.
		/// </summary>
		protected override async Task<bool> GetPurchases(bool clear, bool showPageLoading = true)
		{
			if (!DetailWorkspace.CanClearViews())
			{
				DetailWorkspace.ClearViews(this);
				return false;
			}

			bool result = await base.GetPurchases(clear, showPageLoading);
			if (clear)
			{
				if (Purchases.Count > 0)
					await EditFirstPurchase();
				else
				{
					ClearDetailWorkspace();
				}
			}

			return result;
		}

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
		/// Clears the previous view model, then builds the chosen detail kind over the shared
		/// Purchases collection and hooks the three handlers.
		/// </summary>
		private PurchaseDetailViewModel CreateDetailViewModel(PurchasesListMode purchasesListMode)
		{
			ClearDetailViewModel();
			PurchaseDetailViewModel vm = null;
			if(purchasesListMode == PurchasesListMode.PurchaseOrders)
				vm = new PurchaseOrderMasterDetailDetailViewModel(DetailWorkspace, Purchases, null);
			else
				vm = new SupplierInvoiceMasterDetailDetailViewModel(DetailWorkspace, Purchases, null);

            vm.Saved += HandleEmptyDetailWorkspace;
            vm.Cancelled += HandleEmptyDetailWorkspace;
            vm.Deleted += HandleEmptyDetailWorkspace;
			return vm;
		}

		/// <summary>
		/// Clears the selection when a save, cancel or delete leaves the detail workspace empty
		/// while purchases remain.
		/// </summary>
		public async void HandleEmptyDetailWorkspace(object sender, EventArgs e)
		{
			if (DetailWorkspace.CurrentView == null && Purchases.Count != 0)
				SelectedEntityId = null;
		}
	}
}
