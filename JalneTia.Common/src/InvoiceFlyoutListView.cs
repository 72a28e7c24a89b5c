/*
 * A flyout list of invoices that keeps a detail pane in step with the list. After a refresh or a
 * tab change it opens the first invoice. The edit, add and back actions first await
 * ClearDetailNavigationAsync and stop when it returns false. Each detail action builds a new
 * InvoiceDetailViewModel over the workspace from GetDetailWorkspaceFunc and the shared Invoices
 * collection.
 */
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;


public class InvoiceFlyoutListView : InvoiceListView, IFlyoutListView
{
	/// <summary>
	/// Set by the owning page; when it is null, the detail view model receives a null workspace.
	/// </summary>
	public Func<IWorkspace> GetDetailWorkspaceFunc { get; set; }

	public override LayoutOptions FloatingActionButtonPosition => LayoutOptions.Start;

	public InvoiceFlyoutListView(InvoiceListViewModel viewModel)
		: base(viewModel)
	{
	}
	protected override async Task RefreshAsync()
	{
		await base.RefreshAsync();
		// Runs after the base refresh so that FirstOrDefault sees the reloaded list.
		await LoadFirstInvoiceAsync();
	}

	protected override async Task OnTabChangedAsync(object tabValue)
	{
		await base.OnTabChangedAsync(tabValue);
		await LoadFirstInvoiceAsync();
	}

	protected override async Task EditInvoiceAsync(InvoiceEntity invoiceEntity)
	{
		if (await this.ClearDetailNavigationAsync())
		{
			await DoEditInvoiceAsync(invoiceEntity);
		}
	}

	protected override async Task AddInvoiceAsync()
	{
		// The overdue check comes before the detail navigation is cleared, so the pane is left as
		// it was when the alert fires.
		if (ViewModel.AlertIfCurrentCompanySubscriptionOverdue())
		{
			return;
		}
		if (!await this.ClearDetailNavigationAsync())
		{
			return;
		}
		InvoiceDetailViewModel invoiceDetailViewModel = new InvoiceDetailViewModel(GetDetailWorkspaceFunc?.Invoke(), ViewModel.Invoices);
		await invoiceDetailViewModel.AddNew();
	}

	private async Task LoadFirstInvoiceAsync()
	{
		if (await this.ClearDetailNavigationAsync())
		{
			InvoiceEntity invoiceEntity = ViewModel.Invoices.FirstOrDefault();
			// An empty list leaves the detail pane as cleared.
			if (invoiceEntity != null)
			{
				// Automatic selection passes false, while user edits keep the default true.
				await DoEditInvoiceAsync(invoiceEntity, loadInvoiceData: false);
			}
		}
	}

	private async Task DoEditInvoiceAsync(InvoiceEntity invoice, bool loadInvoiceData = true)
	{
		InvoiceDetailViewModel invoiceDetailViewModel = new InvoiceDetailViewModel(GetDetailWorkspaceFunc?.Invoke(), ViewModel.Invoices);
		await invoiceDetailViewModel.Edit(invoice, loadInvoiceData);
		// The selection id is set only after Edit completes.
		ViewModel.SelectedInvoiceId = invoice.Id;
	}

	protected override async Task GoBackAsync()
	{
		if (await this.ClearDetailNavigationAsync())
		{
			await base.GoBackAsync();
		}
	}
}
