/*
 * Page code-behind that exposes commands for XAML bindings and forwards each one to a matching
 * EstimateListViewModel method. The view model becomes the BindingContext before
 * InitializeComponent runs, and the first OnAppearing triggers a single refresh of the estimate
 * list. Tab changes, search, paging, editing, adding and closing all delegate to the view model.
 * Back-button handling returns whatever the view model's NavigateBack decides.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using JalneTia.Common.Views.Common.Controls;

namespace JalneTia;

public partial class EstimateListView : MauiView<EstimateListViewModel>
{
    private ICommand _closeCommand;
    /// <summary>
    /// Each command is created on first access and cached in its backing field, so repeated reads
    /// of the property return the same instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);

    private ICommand _tabChangedCommand;
    public ICommand TabChangedCommand => _tabChangedCommand ??= new AsyncRelayCommand<object>(OnTabChangedAsync);

    private ICommand _showOptionsCommand;
    public ICommand ShowOptionsCommand => _showOptionsCommand ??= new Command(ShowOptions);

    private ICommand _searchCommand;
    public ICommand SearchCommand => _searchCommand ??= new AsyncRelayCommand<string>(SearchAsync);

    private ICommand _editEstimateCommand;
    public ICommand EditEstimateCommand => _editEstimateCommand ??= new AsyncRelayCommand<EstimateEntity>(EditEstimateAsync);

    private ICommand _addNewEstimateCommand;
    public ICommand AddNewEstimateCommand => _addNewEstimateCommand ??= new AsyncRelayCommand(AddEstimateAsync);

    private ICommand _refreshEstimatesCommand;
    public ICommand RefreshEstimatesCommand => _refreshEstimatesCommand ??= new AsyncRelayCommand(RefreshAsync);

    private ICommand _loadMoreCommand;
    public ICommand LoadMoreCommand => _loadMoreCommand ??= new AsyncRelayCommand(LoadMoreAsync);

    public virtual LayoutOptions FloatingActionButtonPosition
    {
        get { return LayoutOptions.End; }
    }

    /// <summary>
    /// Set on the first OnAppearing so that returning to this page later does not reload the list.
    /// </summary>
    private bool _isLoaded;

    public EstimateListView(EstimateListViewModel viewModel)
        : base(viewModel)
    {
        this.BindingContext = viewModel;
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (_isLoaded)
            return;

        // The flag is set before the await, so an OnAppearing that arrives while the refresh is
        // still running returns early instead of starting another one.
        _isLoaded = true;
        await RefreshAsync();
    }

    protected virtual async Task OnTabChangedAsync(object tabValue)
    {
        // Values that are not an EstimateListFilter, including null, are ignored.
        if (tabValue is not EstimateListFilter filter)
        {
            return;
        }
        this.ViewModel.SendScreenData(null);
        await this.ViewModel.GetEstimatesAsync(filter);
    }

    protected virtual void ShowOptions()
    {
        ViewModel.ShowOptions();
    }

    protected virtual async Task SearchAsync(string searchText)
    {
        ViewModel.SearchText = searchText;
        await ViewModel.RefreshEstimates();
    }

    protected virtual Task EditEstimateAsync(EstimateEntity estimateEntity)
    {
        this.ViewModel.EditEstimate(estimateEntity);
        return Task.CompletedTask;
    }

    protected virtual Task AddEstimateAsync()
    {
        this.ViewModel.AddNewEstimate();
        return Task.CompletedTask;
    }

    protected virtual async Task RefreshAsync()
    {
        await this.ViewModel.RefreshEstimates();
    }

    protected virtual async Task LoadMoreAsync()
    {
        await this.ViewModel.GetMoreEstimates();
    }

    protected override bool OnBackButtonPressed()
    {
        // The result tells MAUI whether the back press was handled; true suppresses the default
        // back navigation.
        return this.ViewModel.NavigateBack();
    }

    protected virtual Task GoBackAsync()
    {
        return this.ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }
}
