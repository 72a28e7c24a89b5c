/*
 * Drives the list side of the purchases flyout and opens the chosen purchase in a detail workspace
 * obtained through GetDetailWorkspaceFunc, which may be null. Edit, refresh, tab change and back
 * navigation each await ClearDetailNavigationAsync and stop when it returns false; add does the
 * same after its subscription check. After each refresh or tab change the first listed purchase is
 * opened automatically. Every opened entity's key becomes SelectedEntityId.
 */
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;

public class PurchaseFlyoutListView : PurchasesListView, IFlyoutListView
{
    public Func<IWorkspace>? GetDetailWorkspaceFunc { get; set; }

    public override LayoutOptions FloatingActionButtonPosition => LayoutOptions.Start;

    public PurchaseFlyoutListView(PurchasesListViewModel viewModel) : base(viewModel)
    {
    }

    protected override async Task RefreshAsync()
    {
        await base.RefreshAsync();

        await LoadFirstEntityAsync();
    }

    protected override async Task OnTabChangedAsync(object tabValue)
    {
        await base.OnTabChangedAsync(tabValue);

        await LoadFirstEntityAsync();
    }

    protected override async Task EditAsync(Entity entity)
    {
        if (await this.ClearDetailNavigationAsync())
        {
            await DoEditAsync(entity);
        }
    }

    protected override async Task AddAsync()
    {
        var subscriptionOverdue = this.ViewModel.AlertIfCurrentCompanySubscriptionOverdue();
        // The check short-circuits: when the subscription is overdue, ClearDetailNavigationAsync
        // is not called at all.
        if (subscriptionOverdue || !await this.ClearDetailNavigationAsync())
        {
            return;
        }

        var workspace = GetDetailWorkspaceFunc?.Invoke();

        // The list mode picks the new document type: PurchaseOrders creates a purchase order, and
        // any other mode creates a supplier invoice.
        if (ViewModel.PurchasesListMode == PurchasesListMode.PurchaseOrders)
        {
            await new PurchaseOrderDetailViewModel(workspace, ViewModel.Purchases)
                .AddNew();
        }
        else
        {
            await new SupplierInvoiceDetailViewModel(workspace, ViewModel.Purchases)
                .AddNew();
        }
    }

    private async Task LoadFirstEntityAsync()
    {
        if (!await this.ClearDetailNavigationAsync())
        {
            return;
        }

        var entity = this.ViewModel.Purchases.FirstOrDefault();
        if (entity != null)
        {
            // Auto-opening passes false for loadPurchaseData, while an explicit edit uses the
            // default true.
            await DoEditAsync(entity, false);
        }
    }

    private async Task DoEditAsync(Entity entity, bool loadPurchaseData = true)
    {
        var workspace = GetDetailWorkspaceFunc?.Invoke();

        // Any entity that is not a PurchaseOrderEntity is cast to SupplierInvoiceEntity, so any
        // other entity type here would throw InvalidCastException.
        if (entity is PurchaseOrderEntity purchaseOrderEntity)
        {
            var viewModel = new PurchaseOrderDetailViewModel(workspace, this.ViewModel.Purchases);
            await viewModel.Edit(purchaseOrderEntity, loadPurchaseData);
        }
        else
        {
            var viewModel = new SupplierInvoiceDetailViewModel(workspace, this.ViewModel.Purchases);
            await viewModel.Edit((SupplierInvoiceEntity)entity, loadPurchaseData);
        }

        // The selection changes only after Edit completes, so an Edit that throws leaves the
        // previous SelectedEntityId in place.
        ViewModel.SelectedEntityId = entity.Key;
    }

    protected override async Task GoBackAsync()
    {
        if (!await this.ClearDetailNavigationAsync())
        {
            return;
        }

        await base.GoBackAsync();
    }
}
