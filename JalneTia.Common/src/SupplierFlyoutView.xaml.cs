/*
 * Builds the supplier flyout page: the flyout is a SupplierFlyoutListView wrapped by the page
 * manager, and the detail starts as a placeholder inside a WorkspaceFacade.
 */
using Microsoft.Maui.Controls.Shapes;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;

using System;

public class SupplierFlyoutView : BaseFlyoutPage<SupplierFlyoutViewModel>
{
    private readonly IPageManager _pageManager;

    public SupplierFlyoutView(SupplierFlyoutViewModel viewModel) : base(viewModel)
    {
        _pageManager = AppContext.GetService<IPageManager>();
        SetupPage();
    }

    protected override Page SetupFlyout()
    {
        // No flyout page is produced unless the view model is also a SupplierListViewModel.
        if (ViewModel is not SupplierListViewModel supplierListViewModel)
            return null;

        // The lambda reads Detail at call time, so the list reaches the current detail, or null
        // when it is not an IWorkspace.
        var view = new SupplierFlyoutListView(supplierListViewModel)
        {
            GetDetailWorkspaceFunc = () => Detail as IWorkspace,
        };
        var page = _pageManager.CreatePage(view);
        page.Title = AppStrings.Suppliers;
        return page;
    }

    protected override Page SetupDetail()
    {
        var page = new PlaceholderView() { Label = AppStrings.NoSupplierSelected };
        return new WorkspaceFacade(page);
    }

    protected override void ClearSelectedId()
    {
        if (ViewModel is SupplierListViewModel supplierListViewModel)
            supplierListViewModel.SelectedSupplierId = null;
    }
}
