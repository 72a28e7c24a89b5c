/*
 * Pairs the purchases list, as the flyout, with a workspace as the detail, which starts on a
 * no-purchase-selected placeholder. The list reaches the detail only through a lambda, and
 * clearing the selection resets SelectedEntityId.
 */
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;

public class PurchaseFlyoutView : BaseFlyoutPage<PurchaseFlyoutViewModel>
{
    private readonly IPageManager _pageManager;

    public PurchaseFlyoutView(PurchaseFlyoutViewModel viewModel) : base(viewModel)
    {
        // Resolved before SetupPage runs, since SetupFlyout uses it to wrap the list view in a
        // page.
        _pageManager = AppContext.GetService<IPageManager>();

        SetupPage();
    }

    protected override Page SetupFlyout()
    {
        if (ViewModel is not PurchasesListViewModel purchasesListViewModel)
        {
            return null;
        }

        // The lambda reads Detail each time it is called, so the list gets the current detail
        // page, or null when that page is not an IWorkspace.
        var purchaseFlyoutView = new PurchaseFlyoutListView(purchasesListViewModel)
        {
            GetDetailWorkspaceFunc = () => Detail as IWorkspace,
        };

        var view = _pageManager.CreatePage(purchaseFlyoutView);
        view.Title = AppStrings.Purchases;
        return view;
    }

    protected override Page SetupDetail() => new WorkspaceFacade(
        new PlaceholderView
        {
            Label = AppStrings.NoPurchaseSelected,
        });

    protected override void ClearSelectedId()
    {
        if (ViewModel is PurchasesListViewModel purchaseListViewModel)
        {
            purchaseListViewModel.SelectedEntityId = null;
        }
    }
}
