/*
 * Keeps a detail pane in step with an estimate list shown in a flyout. After a refresh or tab
 * change it opens the first estimate in the detail pane. Edits, adds and going back each first
 * await ClearDetailNavigationAsync, and they stop if it returns false. Each edit or add builds a
 * new EstimateDetailViewModel over the workspace that GetDetailWorkspaceFunc returns and the
 * list's shared Estimates collection.
 */
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;
public class EstimateFlyoutListView : EstimateListView, IFlyoutListView {
    public Func<IWorkspace> GetDetailWorkspaceFunc { get; set; }

    public override LayoutOptions FloatingActionButtonPosition => LayoutOptions.Start;

    public EstimateFlyoutListView(EstimateListViewModel viewModel) : base(viewModel) {
    }

    #region Overrided methods
    protected override async Task RefreshAsync() {
        await base.RefreshAsync();

        await LoadFirstEstimateAsync();
    }
    protected override async Task OnTabChangedAsync(object tabValue) {
        await base.OnTabChangedAsync(tabValue);

        await LoadFirstEstimateAsync();
    }
    protected async override Task EditEstimateAsync(EstimateEntity estimateEntity) {
        if (!await this.ClearDetailNavigationAsync()) {
            return;
        }

        await DoEditEstimateAsync(estimateEntity);
    }
    protected override async Task AddEstimateAsync() {
        // The subscription check runs before the detail is cleared, so an overdue alert leaves the
        // current detail page in place.
        if (ViewModel.AlertIfCurrentCompanySubscriptionOverdue()) {
            return;
        }
        if (!await this.ClearDetailNavigationAsync()) {
            return;
        }

        var detailViewModel = new EstimateDetailViewModel(
            this.GetDetailWorkspaceFunc?.Invoke(),
            this.ViewModel.Estimates
        );

        await detailViewModel.AddNew();
    }
    #endregion Overrided methods

    #region Helpers Method
    async Task LoadFirstEstimateAsync() {
        if (!await this.ClearDetailNavigationAsync()) {
            return;
        }

        // A null or empty Estimates collection leaves the detail cleared with nothing opened.
        var firstEstimate = this.ViewModel.Estimates?.FirstOrDefault();

        if (firstEstimate is not null) {
            // Passes false for loadEstimateData, while user-driven edits use the default of true.
            await DoEditEstimateAsync(firstEstimate, false);
        }
    }
    async Task DoEditEstimateAsync(
        EstimateEntity estimate,
        bool loadEstimateData = true
    ) {
        var detailViewModel = new EstimateDetailViewModel(
            this.GetDetailWorkspaceFunc?.Invoke(),
             this.ViewModel.Estimates
        );

        await detailViewModel.Edit(estimate, loadEstimateData);

        // The selected id is set only after Edit has finished, so the list selection follows the
        // estimate that was opened.
        ViewModel.SelectedEstimateId = estimate.Id;
    }
    protected async override Task GoBackAsync() {
        if (!await this.ClearDetailNavigationAsync()) {
            return;
        }

        await base.GoBackAsync();
    }

    #endregion Helpers Method

}
