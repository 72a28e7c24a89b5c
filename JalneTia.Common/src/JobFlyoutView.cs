/*
 * Builds a flyout page with a job list in the flyout and a placeholder workspace as the detail.
 * The list view opens job edits in whatever detail is current by calling back into this page.
 */
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Miscellaneous;

namespace JalneTia;

/// <summary>
/// Represents a view that displays a job list on flyout
/// </summary>
public partial class JobFlyoutView : BaseFlyoutPage<JobFlyoutViewModel>
{
    readonly IPageManager m_pageManager;

    /// <inheritdoc />
    public JobFlyoutView(JobFlyoutViewModel viewModel) : base(viewModel)
    {
        m_pageManager = AppContext.GetService<IPageManager>();
        SetupPage();
    }

    /// <inheritdoc />
    protected override Page? SetupFlyout()
    {
        if (ViewModel is not JobListViewModel jobListViewModel)
        {
            return null;
        }

        // The lambda reads Detail each time it runs, so it returns the current detail page, or
        // null when that page is not an IWorkspace.
        var jobListView = new JobFlyoutListView(viewModel: jobListViewModel)
        {
            GetDetailWorkspaceFunc = () => this.Detail as IWorkspace
        };

        var flyout = m_pageManager.CreatePage(jobListView);
        flyout.Title = AppStrings.Jobs;
        return flyout;
    }

    /// <inheritdoc />
    protected override Page? SetupDetail()
    {
        // Until a job is chosen, the detail shows the no-job placeholder. It is wrapped in a
        // WorkspaceFacade so the list's callback can cast it to IWorkspace.
        return new WorkspaceFacade(new PlaceholderView() { Label = AppStrings.NoJobSelected });
    }

    /// <inheritdoc />
    protected override void ClearSelectedId()
    {
        if (ViewModel is JobListViewModel viewModel)
        {
            viewModel.SelectedJobId = null;
        }
    }
}
