/*
 * Flyout page that puts a CustomerFlyoutListView in the flyout and a workspace in the detail area,
 * which starts with a no-customer placeholder. The list reaches the detail area through a callback
 * that reads Detail.
 */
using Microsoft.Maui.Controls;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Resources.Localization;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;

public class CustomerFlyoutView : BaseFlyoutPage<CustomerFlyoutViewModel>
{
    #region Fields

    private readonly IPageManager _pageManager;
    #endregion

    #region Constructor

    public CustomerFlyoutView(CustomerFlyoutViewModel viewModel) : base(viewModel)
    {
        // Resolved before SetupPage because SetupFlyout uses it.
        _pageManager = AppContext.GetService<IPageManager>();
        SetupPage();
    }

    #endregion

    #region Protected Methods

    protected override Page SetupFlyout()
    {
        // Returns a null flyout when the view model is not a CustomerListViewModel.
        if (ViewModel is not CustomerListViewModel customerListViewModel) return null;
        // The lambda reads Detail at each call, so it tracks the current detail page. It yields
        // null when Detail is not an IWorkspace.
        var customersFlyoutView = new CustomerFlyoutListView(customerListViewModel)
        {
            GetDetailWorkspaceFunc = () => Detail as IWorkspace
        };

        var page = _pageManager.CreatePage(customersFlyoutView);
        page.Title = AppStrings.Customers;
        return page;
    }

    protected override Page SetupDetail() => new WorkspaceFacade(new PlaceholderView
    {
        Label = AppStrings.NoCustomerSelected
    });

    protected override void ClearSelectedId()
    {
        if (ViewModel is CustomerListViewModel viewModel)
        {
            viewModel.SelectedCustomerId = null;
        }
    }

    #endregion
}
