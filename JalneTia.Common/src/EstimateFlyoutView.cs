/*
 * Builds a flyout page with the estimate list on the flyout side and a placeholder workspace on
 * the detail side. The list reaches the detail side through a lambda, so each call sees whatever
 * Detail holds at that moment. ClearSelectedId resets the list's selection.
 */
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;
public class EstimateFlyoutView : BaseFlyoutPage<EstimateFlyoutViewModel> {
    private readonly IPageManager _pageManager;

    public EstimateFlyoutView(EstimateFlyoutViewModel viewModel) : base(viewModel) {
        _pageManager = AppContext.GetService<IPageManager>();

        SetupPage();
    }

    protected override Page SetupFlyout() {
        // If the view model is not an EstimateListViewModel, no flyout page is built and null is
        // returned.
        if (ViewModel is not EstimateListViewModel estimateListViewModel) {
            return null;
        }

        var page = new EstimateFlyoutListView(estimateListViewModel) {
            GetDetailWorkspaceFunc = () => this.Detail as IWorkspace
        };

        var layout = _pageManager.CreatePage(page);

        layout.Title = AppStrings.Estimates;

        return layout;
    }

    protected override Page SetupDetail() {
        return new WorkspaceFacade(
                    new PlaceholderView() {
                        Label = AppStrings.NoEstimateSelected
                    }
                );
    }
    protected override void ClearSelectedId() {
        if (ViewModel is EstimateListViewModel estimateListViewModel) {
            // This has no effect for view models of other types.
            estimateListViewModel.SelectedEstimateId = null;
        }
    }
}
