/*
 * Declares the v2 invoice view models. Most are thin subclasses that pass their arguments
 * unchanged to the existing invoice detail and line-detail view models.
 * InvoiceMasterDetailViewModel is the tablet container: it places a list view model in the master
 * pane of its own view and forwards loading, dismissal checks, filtered fetches and new-invoice
 * creation to it. InvoiceMasterDetailDetailv2ViewModel is the detail-pane variant, shown without
 * transition animations, clearing its workspace before being pushed and not popped when done.
 */
using System;

namespace JalneTia
{
	#region Job Invoice ViewModels

	/// <summary>
	/// View model for editing an invoice entity.
	/// </summary>
	public class InvoiceDetailv2ViewModel : InvoiceDetailViewModel
	{
		public InvoiceDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<InvoiceEntity> list, Entity parent)
			: base(workspace, list, parent)
		{
		}

		public InvoiceDetailv2ViewModel(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
			: base(workspace, customer, wrappedAction)
		{
		}
	}

	/// <summary>
	/// View model for editing an invoice line entity.
	/// </summary>
	public class InvoiceLineDetailv2ViewModel : InvoiceLineDetailViewModel
	{
		public InvoiceLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}

	public class InvoiceMasterDetailDetailv2ViewModel : InvoiceDetailv2ViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return false; } }

		public InvoiceMasterDetailDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<InvoiceEntity> list, Entity parent)
			: base(workspace, list, parent)
		{
		}
	}

	public class InvoiceMasterDetailViewModel : ViewModel
	{
		public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey { get { return Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Invoices; } }

		private InvoiceMasterDetailListViewModel _invoiceListViewModel;

		public InvoiceMasterDetailViewModel(IWorkspace workspace)
			: base(workspace)
		{
			// The explicit cast requires this view model's view to be a master-detail container;
			// any other view throws InvalidCastException here.
			IMasterDetailWorkspaceContainer masterDetailContainer = (IMasterDetailWorkspaceContainer) View;
			_invoiceListViewModel = new InvoiceMasterDetailListViewModel(masterDetailContainer.MasterWorkspace, masterDetailContainer.DetailWorkspace);
			// Both of the list's workspaces are pointed back at this container. The list is then
			// pushed into the master pane during construction, before any data is loaded.
			_invoiceListViewModel.Workspace.WorkspaceContainerView = masterDetailContainer;
			_invoiceListViewModel.DetailWorkspace.WorkspaceContainerView = masterDetailContainer;
			_invoiceListViewModel.PushViewOnToWorkspace(TransitionAnimation.None);
		}

		protected override void OnLoadDefaultData()
		{
			_invoiceListViewModel.LoadDefaultData();
		}

		/// <summary>
		/// Whether the container may close is entirely the list view model's decision.
		/// </summary>
		protected override bool OnCanDismissView()
		{
			return _invoiceListViewModel.CanDismissView();
		}

		protected override bool OnDismissViewRequested(object requestor)
		{
			return _invoiceListViewModel.DismissViewRequested(requestor);
		}

		/// <summary>
		/// The dashboard awaits this call, so the filtered fetch finishes before the container is
		/// pushed.
		/// </summary>
		public async System.Threading.Tasks.Task GetInvoices(InvoiceListFilter filter)
		{
			await _invoiceListViewModel.GetInvoices(filter);
		}

		public async System.Threading.Tasks.Task LoadDefaultDataAndAddNewInvoice()
		{
			await _invoiceListViewModel.LoadDefaultDataAndAddNewInvoice();
		}
	}

	/// <summary>
	/// View model for editing an invoice labour line entity.
	/// </summary>
	public class LabourInvoiceLineDetailv2ViewModel : LabourInvoiceLineDetailViewModel
	{
		public LabourInvoiceLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}

	/// <summary>
	/// View model for editing an invoice misc line entity.
	/// </summary>
	public class MiscInvoiceLineDetailv2ViewModel : MiscInvoiceLineDetailViewModel
	{
		public MiscInvoiceLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}

	/// <summary>
	/// View model for editing an invoice product line entity.
	/// </summary>
	public class ProductInvoiceLineDetailv2ViewModel : ProductInvoiceLineDetailViewModel
	{
		public ProductInvoiceLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}
	#endregion
}
