/*
 * Customer list for a flyout page. After a refresh or a filter change, the first customer in the
 * list opens in the detail workspace. Adding and editing both build a CustomerDetailViewModel on
 * the workspace that GetDetailWorkspaceFunc returns. Each of these paths first awaits
 * ClearDetailNavigationAsync and stops if it returns false.
 */
using Microsoft.Maui.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;

public class CustomerFlyoutListView(CustomerListViewModel viewModel) : CustomerListView(viewModel), IFlyoutListView
{
    #region Properties

    /// <summary>
    /// Set by the owning page. If it is unset, the detail view model gets a null workspace.
    /// </summary>
    public Func<IWorkspace> GetDetailWorkspaceFunc { get; set; }

    public override LayoutOptions FloatingActionButtonPosition => LayoutOptions.Start;

    #endregion

    #region Protected Methods

    protected override async Task ExecuteRefreshAsync()
    {
        await base.ExecuteRefreshAsync();
        // Runs after the base refresh so the first item comes from the reloaded list.
        await LoadFirstCustomerAsync();
    }

    protected override async Task ExecuteFilterChangedAsync(CustomerListFilter filter)
    {
        await base.ExecuteFilterChangedAsync(filter);
        await LoadFirstCustomerAsync();
    }

    protected override async Task ExecuteAddCustomerAsync(string name) => await AddNewCustomerAsync(name);

    protected override async Task ExecuteEditCustomerAsync(object param)
    {
        if (await this.ClearDetailNavigationAsync())
        {
            if (param is CustomerEntity customerEntity)
            {
                var viewModel = new CustomerDetailViewModel(GetDetailWorkspaceFunc?.Invoke(), ViewModel.Customers);
                await viewModel.Edit(customerEntity, true);
                // The selection is set only after Edit has finished.
                ViewModel.SelectedCustomerId = customerEntity.Id;
            }
        }
    }

    #endregion

    #region Public Methods

    public virtual async Task AddNewCustomerAsync(string customerName = null)
    {
        // Stops when the subscription alert is shown or the detail navigation cannot be cleared,
        // so no view model is created.
        if (ViewModel.AlertIfCurrentCompanySubscriptionOverdue() || !await this.ClearDetailNavigationAsync()) return;
        var workspace = GetDetailWorkspaceFunc?.Invoke();
        var viewModel = new CustomerDetailViewModel(workspace, ViewModel.Customers);
        await viewModel.AddNew(customerName);
        // The handler is attached after AddNew completes. It moves an Archived filter to AllActive
        // so the saved customer shows up.
        viewModel.Saved += (_, _) =>
        {
            if (ViewModel.Filter == CustomerListFilter.Archived)
            {
                // new customer created in Archived tab -> switch to AllActive tab to show the new customer
                ViewModel.Filter = CustomerListFilter.AllActive;
            }
        };
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// With an empty list, nothing is opened. ExecuteEditCustomerAsync calls
    /// ClearDetailNavigationAsync a second time.
    /// </summary>
    private async Task LoadFirstCustomerAsync()
    {
        if (!await this.ClearDetailNavigationAsync()) return;
        var firstCustomer = ViewModel.Customers.FirstOrDefault();
        if (firstCustomer == null) return;
        await ExecuteEditCustomerAsync(firstCustomer);
    }

    #endregion
}
