using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Jobs.Enumerations;
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia;

/// <summary>
/// Represents a view that displays a list of jobs anf flyout view at the same time
/// </summary>
public class JobFlyoutListView : JobListView, IFlyoutListView
{
    /// <summary>
    /// returns the WorkspaceFacade containing a JobDetailView
    /// </summary>
    public Func<IWorkspace?>? GetDetailWorkspaceFunc { get; set; }

    // Show fab on the bottom left to workaround
    public override LayoutOptions FloatingActionButtonPosition => LayoutOptions.Start;

    /// <inheritdoc />
    public JobFlyoutListView(JobListViewModel viewModel) : base(viewModel)
    {
    }

    /// <inheritdoc />
    protected override async Task RefreshJobsAsync()
    {
        // The detail pane must be cleared first; if that is refused, reloading stops and the
        // loading flag is reset so the list is not stuck showing progress.
        if (!await this.ClearDetailNavigationAsync())
        {
            ViewModel.IsLoading = false;
            return;
        }

        await base.RefreshJobsAsync();
    }

    /// <inheritdoc />
    protected override async Task FilterListAsync(JobListFilter? filter = null)
    {
        if (!await this.ClearDetailNavigationAsync())
        {
            ViewModel.IsLoading = false;
            return;
        }

        await base.FilterListAsync(filter);
        // Once the filtered list is loaded, the first job opens in the detail pane, keeping the
        // pane in step with the new list.
        await LoadFirstJobAsync();
    }

    /// <inheritdoc />
    protected override async Task<bool> ShowJobFiltersAsync()
    {
        if (!await this.ClearDetailNavigationAsync())
        {
            return false;
        }

        // Returns true only when filters were applied; on false the detail pane is left empty.
        var result = await base.ShowJobFiltersAsync();

        if (result)
        {
            // load the first job on the list when returned from showing the filters (e.g. coming from tasks flyout)
            await LoadFirstJobAsync();
        }

        return result;
    }

    /// <inheritdoc />
    protected override async Task EditJobAsync(JobEntity job)
    {
        if (!await this.ClearDetailNavigationAsync())
        {
            return;
        }

        // The detail pane is already cleared here, so the chosen job opens in a fresh workspace.
        await DoEditJobAsync(job, loadJobDetail: true);
    }

    /// <inheritdoc />
    protected override async Task AddJobAsync()
    {
        if (!await this.ClearDetailNavigationAsync())
        {
            return;
        }

        await DoAddJobAsync();
    }

    /// <summary>
    /// Loads first item on to the flyout detail 
    /// </summary>
    async Task LoadFirstJobAsync()
    {
        // This clear runs again even when the caller has just cleared, because this method is also
        // reached after the base filter and refresh work.
        if (!await this.ClearDetailNavigationAsync())
        {
            return;
        }

        var firstJobEntity = ViewModel.Jobs.FirstOrDefault();
        if (firstJobEntity is not null)
        {
            // The job detail itself is not loaded, unlike a user edit; an empty list leaves the
            // placeholder in place.
            await DoEditJobAsync(firstJobEntity, loadJobDetail: false);
        }
    }

    async Task DoAddJobAsync()
    {
        // The workspace may be null when the detail page is not an IWorkspace.
        var detailViewModel = new JobDetailViewModel(
            workspace: GetDetailWorkspaceFunc?.Invoke(),
            jobs: ViewModel.Jobs,
            entity: null);

        await detailViewModel.AddNew();
    }

    async Task DoEditJobAsync(JobEntity jobEntity, bool loadJobDetail = true)
    {
        var detailViewModel = new JobDetailViewModel(
            workspace: GetDetailWorkspaceFunc?.Invoke(),
            jobs: ViewModel.Jobs,
            entity: null);

        // The selected id is set only after Edit finishes, so the list highlights the job whose
        // detail is now shown.
        await detailViewModel.Edit(jobEntity, loadJobDetail);

        //sets selectedItem after clearing navigation 
        ViewModel.SelectedJobId = jobEntity.Id;
    }
}
