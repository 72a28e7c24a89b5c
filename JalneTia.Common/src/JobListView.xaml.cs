using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Jobs.Enumerations;

namespace JalneTia;

/// <summary>
///     Represents a view in the Maui application of job list.
/// </summary>
[XamlFilePath("Pages/Jobs/JobListView.xaml")]
public partial class JobListView : MauiView<JobListViewModel>
{
    private ICommand _addNewJobCommand;
    private ICommand _closeCommand;
    private ICommand _editJobCommand;
    private ICommand _filterCommand;
    private bool _isLoaded;
    private IAsyncRelayCommand _loadMoreCommand;
    private ICommand _refreshJobsCommand;

    private ICommand _searchCommand;
    private ICommand _showOptionsCommand;
    private ICommand _tabChangedCommand;

    /// <summary>
    ///     Initializes a new instance of the JobListView class.
    /// </summary>
    /// <param name="viewModel">The view model containing data of the view.</param>
    public JobListView(JobListViewModel viewModel) : base(viewModel)
    {
        // The binding context is set before InitializeComponent, so bindings created while the
        // XAML loads resolve against the view model instead of an empty context.
        BindingContext = ViewModel;
        InitializeComponent();
    }

    /// <summary>
    ///     Gets the command for closing the view.
    /// </summary>
    public ICommand CloseCommand
    {
        // Each command is built once, on first access, so bindings always receive the same
        // instance.
        get { return _closeCommand ??= new AsyncRelayCommand(GoBackAsync); }
    }

    /// <summary>
    ///     Gets the command for when filter tab is changed.
    /// </summary>
    public ICommand TabChangedCommand
    {
        get { return _tabChangedCommand ??= new Command(OnFilterTabChanged); }
    }

    /// <summary>
    ///     Gets the command for showing job filters.
    /// </summary>
    public ICommand FilterCommand
    {
        // The bool saying whether a filter was chosen is discarded here.
        get { return _filterCommand ??= new AsyncRelayCommand(async () => await ShowJobFiltersAsync()); }
    }

    /// <summary>
    ///     Gets the command for showing list view options.
    /// </summary>
    public ICommand ShowOptionsCommand
    {
        get { return _showOptionsCommand ??= new Command(ShowOptions); }
    }

    /// <summary>
    ///     Gets the command for searching the job list.
    /// </summary>
    public ICommand SearchCommand
    {
        get { return _searchCommand ??= new AsyncRelayCommand<string>(SearchListAsync); }
    }

    /// <summary>
    ///     Gets the command for editing a job.
    /// </summary>
    public ICommand EditJobCommand
    {
        get { return _editJobCommand ??= new AsyncRelayCommand<JobEntity>(EditJobAsync); }
    }

    /// <summary>
    ///     Gets the command for adding a new job.
    /// </summary>
    public ICommand AddNewJobCommand
    {
        get { return _addNewJobCommand ??= new AsyncRelayCommand(AddJobAsync); }
    }

    /// <summary>
    ///     Gets the command for refreshing the job list.
    /// </summary>
    public ICommand RefreshJobsCommand
    {
        get { return _refreshJobsCommand ??= new AsyncRelayCommand(RefreshJobsAsync); }
    }

    /// <summary>
    ///     Gets the command for loading more jobs to the list.
    /// </summary>
    public IAsyncRelayCommand LoadMoreCommand
    {
        // AsyncRelayCommand blocks concurrent runs by default. Repeated load-more triggers from
        // scrolling are ignored while a page is still loading.
        get { return _loadMoreCommand ??= new AsyncRelayCommand(LoadMoreJobsAsync); }
    }

    /// <summary>
    ///     Gets the positioning options for the floating action button.
    /// </summary>
    public virtual LayoutOptions FloatingActionButtonPosition
    {
        get { return LayoutOptions.End; }
    }

    /// <summary>
    ///     Called when page is appearing.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // OnAppearing runs every time the page is shown again, such as after returning from
        // editing a job. This guard keeps the initial load to the first display only.
        if (_isLoaded)
        {
            return;
        }

        // The flag is set before the await below. A second OnAppearing that arrives while the
        // first load is still running therefore returns here and does not start another load.
        _isLoaded = true;

        // This runs before ViewModel.Filter is read on the next line, and that value is what the
        // first load is given.
        SetDefaultSelectedTab();
        await FilterListAsync(ViewModel.Filter);
    }

    /// <summary>
    ///     Called when filter tab is changed.
    /// </summary>
    /// <param name="tabValue">The value of the selected tab.</param>
    protected virtual async void OnFilterTabChanged(object tabValue)
    {
        // The "as" cast gives null when tabValue is null or is not a JobListFilter. A null filter
        // makes FilterListAsync open the filter chooser instead of fetching.
        var filter = tabValue as JobListFilter?;
        ViewModel.SendScreenData(null);
        await FilterListAsync(filter);
    }

    /// <summary>
    ///     Sets the default selected tab.
    /// </summary>
    protected virtual void SetDefaultSelectedTab()
    {
        ViewModel.SetDefaultSelectedTab();
    }

    /// <summary>
    ///     Fetches a job list based on a filter.
    /// </summary>
    /// <param name="filter">The job list filter.</param>
    protected virtual async Task FilterListAsync(JobListFilter? filter = null)
    {
        // With no filter there is nothing to fetch by, so the user is asked to pick one.
        if (filter != null)
        {
            await ViewModel.GetJobsByFilterAsync(filter.Value);
        }
        else
        {
            await ViewModel.ShowJobFiltersAsync();
        }
    }

    /// <summary>
    ///     Shows the job filters to the user.
    /// </summary>
    /// <returns>True if filter is selected.</returns>
    protected virtual async Task<bool> ShowJobFiltersAsync()
    {
        return await ViewModel.ShowJobFiltersAsync();
    }

    /// <summary>
    ///     Shows the options, specifically toggling between viewing as a
    ///     list or a calendar.
    /// </summary>
    protected virtual void ShowOptions()
    {
        ViewModel.ShowOptions();
    }

    /// <summary>
    ///     Searches the job list.
    /// </summary>
    /// <param name="text">The text to search for.</param>
    protected virtual async Task SearchListAsync(string text)
    {
        // The search text is stored before the refresh so that the refresh uses it.
        ViewModel.SearchText = text;
        await RefreshJobsAsync();
    }

    /// <summary>
    ///     Fetches and shows a job for editing.
    /// </summary>
    /// <param name="job">The job.</param>
    protected virtual async Task EditJobAsync(JobEntity job)
    {
        await ViewModel.EditJob(job);
    }

    /// <summary>
    ///     Adds a job to the list.
    /// </summary>
    protected virtual async Task AddJobAsync()
    {
        await ViewModel.AddNewJob();
    }

    /// <summary>
    ///     Refreshes fetching latest job list.
    /// </summary>
    protected virtual async Task RefreshJobsAsync()
    {
        await ViewModel.RefreshJobsAsync();
    }

    /// <summary>
    ///     Fetches more jobs for listing.
    /// </summary>
    protected virtual async Task LoadMoreJobsAsync()
    {
        await ViewModel.GetMoreJobsAsync();
    }

    private Task GoBackAsync()
    {
        return ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }

    /// <summary>
    /// As on the other list pages, the view model decides whether the hardware back press closes the page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return ViewModel.NavigateBack();
    }
}
