/*
 * Runs a supplier picker. FindSupplier shows the view, searches by the current text, and waits on
 * a TaskCompletionSource that DismissView completes with the chosen supplier or, on cancel, the
 * one passed in. A supplier passed in prefills the search text and is placed in the list before
 * the search result replaces it. Two add commands open the quick supplier setup, one using the
 * search text as the name, and each hands DismissView over as the callback.
 */
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

namespace JalneTia;

public class SearchForSupplierViewModel : ViewModel
{
    
    private TaskCompletionSource<SupplierEntity> _tcs;
    /// <summary>
    /// Stays true until the first search finishes; until then the add-from-search button is hidden
    /// even when there is search text.
    /// </summary>
    private bool _isFirstLoad = true;

    public string SearchText { get; set; } = "";
    public FastObservableCollection<SupplierEntity> SupplierListItems { get; } = new();
    private SupplierEntity _supplier;
    private int _currentSupplierPageIndex = 0;

    private bool _isLoading = false;

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (!SetProperty(ref _isLoading, value))
            {
                return;
            }

            RaisePropertyChanged(nameof(ShowSupplierNoMatchMessage));
            RaisePropertyChanged(nameof(SupplierEmptyOrNoMatch));
        }
    }

    private bool _isLoadMoreSuppliersVisible = false;

    public bool IsLoadMoreSuppliersVisible
    {
        get => _isLoadMoreSuppliersVisible;
        private set => SetProperty(ref _isLoadMoreSuppliersVisible, value);
    }

    public string SupplierEmptyOrNoMatch
    {
        get
        {
            if (SupplierListItems.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    return AppStrings.NoSuppliers;
                }

                return AppStrings.NoMatchingSuppliers;
            }

            return "";
        }
    }

    public bool IsAddFromSearchButtonVisible
    {
        get => !string.IsNullOrWhiteSpace(SearchText) && !_isFirstLoad;
    }

    public string AddFromSearchButtonText
    {
        get => string.Format(AppStrings.SupplierSearchAddButtonWithText, SearchText);
    }

    public bool ShowSupplierNoMatchMessage =>
        !string.IsNullOrWhiteSpace(SupplierEmptyOrNoMatch) && !IsLoading;

    public Command LoadMoreSuppliersCommand { get; }
    public Command<SupplierEntity> SupplierFoundCommand { get; }
    public System.Windows.Input.ICommand CancelCommand { get; }

    public System.Windows.Input.ICommand AddCommand { get; }
    public System.Windows.Input.ICommand AddFromSearchCommand { get; }

    public SearchForSupplierViewModel(IWorkspace workspace) : base(workspace)
    {
        LoadMoreSuppliersCommand = new Command(LoadMoreSuppliers);
        SupplierFoundCommand = new Command<SupplierEntity>(DismissView);
        CancelCommand = new Command(() => DismissView(_supplier));
        AddCommand = new AsyncRelayCommand(() => Add());
        AddFromSearchCommand = new AsyncRelayCommand(() => Add(SearchText));
    }

    /// <summary>
    /// Returns an already completed task, so the command finishes as soon as the setup screen is
    /// opened, not when it closes.
    /// </summary>
    private Task Add(string supplierName = null)
    {
        SupplierQuickSetupV2ViewModel viewModel = new SupplierQuickSetupV2ViewModel(CurrentWorkspace);        
        viewModel.AddNew(DismissView, supplierName);
        return Task.CompletedTask;
    }

    public async Task<SupplierEntity> FindSupplier(SupplierEntity supplier)
    {
        _tcs = new TaskCompletionSource<SupplierEntity>();
        if (supplier != null)
        {
            _supplier = supplier;

            SearchText = _supplier.SupplierName;
            SupplierListItems.Add(_supplier);
        }

        // Unlike the category picker, the view is pushed before the search, so the prefilled
        // supplier is shown while IsLoading is set.
        PushViewOnToWorkspace();
        await SearchForSupplier().ConfigureAwait(false);        
        return await _tcs.Task;
    }

    public async Task SearchForSupplier(int pageIndex = 0)
    {
        // Announced at the start of each search, while _isFirstLoad still holds its earlier value,
        // so during the first search the button stays hidden; it can first appear from the second
        // search on.
        RaisePropertyChanged(nameof(AddFromSearchButtonText));
        RaisePropertyChanged(nameof(IsAddFromSearchButtonVisible));
        IsLoading = true;
        // The request takes only the search text; a null response leaves the list and the
        // load-more flag as they were.
        var suppliers = (await SearchRequests.SearchForSupplier(SearchText))?.Cast<SupplierEntity>().ToList();

        if (suppliers is not null)
        {
            if (pageIndex == 0)
            {
                _currentSupplierPageIndex = 0;
                SupplierListItems.Fill(suppliers);
            }
            else
            {
                SupplierListItems.AddRange(suppliers);
            }

            IsLoadMoreSuppliersVisible = false;
        }

        _isFirstLoad = false;
        IsLoading = false;
    }

    public void DismissView(SupplierEntity supplier = null)
    {
        // A null argument falls back to the supplier FindSupplier received, which is also what
        // CancelCommand passes.
        _tcs?.TrySetResult(supplier ?? _supplier);
        PopViewFromWorkspace();
    }

    private async void LoadMoreSuppliers()
    {
        await SearchForSupplier(++_currentSupplierPageIndex).ConfigureAwait(false);
    }
}
