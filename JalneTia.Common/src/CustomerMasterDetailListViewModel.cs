/*
 * Customer list that drives a separate detail workspace. Editing, adding or reloading with clear
 * first checks that the detail workspace can be cleared, then replaces the single tracked detail
 * view model. Each new detail view model gets handlers on Saved, Cancelled and Deleted, and these
 * are removed before it is replaced. A reload with clear opens the first customer without fetching
 * its detail, or empties the detail workspace when no customers remain. Dismiss checks go to the
 * current detail view model.
 */
namespace JalneTia;

public class CustomerMasterDetailListViewModel : CustomerListViewModel, IMasterDetailListViewModel
{
    /// <summary>
    /// Null when no detail is open, in which case dismiss checks and requests succeed at once.
    /// </summary>
    private CustomerDetailViewModel _detailViewModel;
    
    public CustomerMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
    {
        DetailWorkspace = detailWorkspace;
    }

    public override void EditCustomer(CustomerEntity customer)
    {
        DoEditCustomer(customer);
    }

    public override async Task AddNewCustomer(string customerName = default)
    {
        if (!CanClearDetail())
        {
            return;
        }

        if (AlertIfCurrentCompanySubscriptionOverdue())
        {
            return;
        }

        var detailViewModel = CreateDetailViewModel();

        await detailViewModel.AddNew(customerName);

        SelectedCustomerId = detailViewModel.Customer?.Id;
        _detailViewModel = detailViewModel;

        // On save, the list reloads if the AllActive filter showed exactly one customer, and an
        // Archived filter switches to AllActive.
        _detailViewModel.Saved += async (s, e) =>
        {
            if (Filter == CustomerListFilter.AllActive && Customers.Count == 1)
            {
                await RefreshCustomers();
            }

            if (Filter == CustomerListFilter.Archived)
            {
                Filter = CustomerListFilter.AllActive;
            }
        };
    }

    public override bool CanChangeSelectedCustomer()
    {
        return CanClearDetail();
    }

    /// <summary>
    /// async void, so callers do not wait, and a second call can start before this one finishes.
    /// </summary>
    private async void DoEditCustomer(CustomerEntity customer, bool getCustomerDetail = true)
    {
        if (!CanClearDetail())
        {
            return;
        }

        var detailViewModel = _detailViewModel = CreateDetailViewModel();
        
        await detailViewModel.Edit(customer, getCustomerDetail);
        
        // Only the latest request sets the selection: if another call replaced _detailViewModel
        // during the await, this result is ignored.
        if (_detailViewModel == detailViewModel)
            SelectedCustomerId = detailViewModel.Customer?.Id;
    }

    private void EditFirstCustomer()
    {
        var customer = Customers.First();

        DoEditCustomer(customer, false);
    }

    protected override async Task<bool> GetCustomers(bool clear, bool showPageLoading = true)
    {
        // When the detail workspace cannot be cleared, ClearViews still gets this list as
        // requestor and the reload stops, returning false.
        if (!DetailWorkspace.CanClearViews())
        {
            DetailWorkspace.ClearViews(this);
            return false;
        }

        var success = await base.GetCustomers(clear, showPageLoading);

        // Example: a clearing reload that returns three customers opens the first; one that
        // returns none empties the detail workspace.
        if (clear)
        {
            if (Customers.Count != 0)
            {
                EditFirstCustomer();
            }
            else
            {
                ClearDetailWorkspace();
            }
        }

        return success;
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
    /// Returns false when the detail workspace cannot be cleared, after passing the request to
    /// ClearViews with this view model as requestor.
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

    private CustomerDetailViewModel CreateDetailViewModel()
    {
        // Detaches the previous detail view model first, so at most one tracked instance holds
        // these handlers.
        ClearDetailViewModel();

        var detailViewModel = new CustomerMasterDetailDetailViewModel(DetailWorkspace, Customers);
        
        detailViewModel.Saved += HandleEmptyDetailWorkspace;
        detailViewModel.Cancelled += HandleEmptyDetailWorkspace;
        detailViewModel.Deleted += HandleEmptyDetailWorkspace;

        return detailViewModel;
    }

    private void HandleEmptyDetailWorkspace(object sender, EventArgs e)
    {
        // The selection is cleared only when the detail workspace ends up empty while customers
        // still exist.
        if (DetailWorkspace.CurrentView != null || Customers.Count <= 0)
        {
            return;
        }
        
        SelectedCustomerId = null;
    }
}
