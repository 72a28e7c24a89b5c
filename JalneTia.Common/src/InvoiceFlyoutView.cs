/*
 * Builds a flyout page with the invoice list on the flyout side and a placeholder workspace on the
 * detail side. The list reads Detail through a lambda at call time. That way it uses whichever
 * detail page is current, or null when Detail is not an IWorkspace.
 */
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;

public class InvoiceFlyoutView : BaseFlyoutPage<InvoiceFlyoutViewModel>
{
    private readonly IPageManager _pageManager;

    public InvoiceFlyoutView(InvoiceFlyoutViewModel viewModel)
        : base(viewModel)
    {
        _pageManager = AppContext.GetService<IPageManager>();
        SetupPage();
    }

    protected override Page SetupFlyout()
    {
        // When the view model is not an InvoiceListViewModel, no flyout page is built.
        if (ViewModel is not InvoiceListViewModel viewModel)
        {
            return null;
        }
        var view = new InvoiceFlyoutListView(viewModel)
        {
            GetDetailWorkspaceFunc = () => Detail as IWorkspace
        };
        var page = _pageManager.CreatePage(view);
        page.Title = AppStrings.Invoices;
        return page;
    }

    protected override Page SetupDetail()
    {
        var placeholderView = new PlaceholderView
        {
            Label = AppStrings.NoInvoiceSelected
        };
        return new WorkspaceFacade(placeholderView);
    }

    protected override void ClearSelectedId()
    {
        if (ViewModel is InvoiceListViewModel viewModel)
        {
            // Clears the selection by assigning null.
            viewModel.SelectedInvoiceId = null!;
        }
    }
}
