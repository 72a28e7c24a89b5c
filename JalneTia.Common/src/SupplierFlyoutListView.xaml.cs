/*
 * Supplier list for the flyout pane of a flyout page, opening suppliers in the detail workspace
 * rather than as separate pages. After a refresh or tab change it opens the first supplier. Edit,
 * add, back and that auto-open first clear the detail navigation and stop if the clear returns
 * false. Each open builds a new SupplierDetailViewModel over the workspace from
 * GetDetailWorkspaceFunc and the shared Suppliers list, then records the supplier's key as
 * selected.
 */
using System.Windows.Input;
using Microsoft.Maui.Layouts;
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;

public class SupplierFlyoutListView : SupplierListView, IFlyoutListView
{
    public SupplierFlyoutListView(SupplierListViewModel viewModel) : base(viewModel)
    {
    }

    /// <summary>
    /// Invoked on each open; if unset, the detail view model receives a null workspace.
    /// </summary>
    public Func<IWorkspace> GetDetailWorkspaceFunc { get; set; }
    
    public override LayoutOptions FloatingActionButtonPosition => LayoutOptions.Start;

    protected override async Task RefreshAsync()
    {
        await base.RefreshAsync();
        await LoadFirstSupplierAsync();
    }

    protected override async Task OnTabChangedAsync(object tabValue)
    {
        await base.OnTabChangedAsync(tabValue);
        await LoadFirstSupplierAsync();
    }

    protected override async Task EditAsync(SupplierEntity entity)
    {
        if (!await this.ClearDetailNavigationAsync())
            return;
        
        await DoEditSupplierAsync(entity);
    }

    protected override async Task AddAsync(string supplierName)
    {
        // Alert and return if current company overdue
        var alert = ViewModel.AlertIfCurrentCompanySubscriptionOverdue(null);
        // The overdue check runs first; clearing is attempted only when no alert was raised, and a
        // failed clear also aborts.
        if (!alert)
            alert = !await this.ClearDetailNavigationAsync();

        if (alert)
            return;

        var supplierVm = new SupplierDetailViewModel(GetDetailWorkspaceFunc?.Invoke(), ViewModel.Suppliers);
        await supplierVm.AddNew(supplierName);
    }

    private async Task LoadFirstSupplierAsync()
    {
        if (!await this.ClearDetailNavigationAsync())
            return;

        var supplier = ViewModel.Suppliers.FirstOrDefault();
        // An empty list leaves the detail cleared; otherwise the first supplier opens without
        // reloading its data.
        if (supplier is not null)
            await DoEditSupplierAsync(supplier, loadSupplierData: false);
    }
    
    private async Task DoEditSupplierAsync(SupplierEntity supplier, bool loadSupplierData=true)
    {
        var viewModel = new SupplierDetailViewModel(GetDetailWorkspaceFunc?.Invoke(), ViewModel.Suppliers);
        await viewModel.Edit(supplier, loadSupplierData);

        ViewModel.SelectedSupplierId = supplier.Key;
    }

    protected override async Task GoBackAsync()
    {
        if (!await this.ClearDetailNavigationAsync())
            return;
        
        await base.GoBackAsync();
    }
}
