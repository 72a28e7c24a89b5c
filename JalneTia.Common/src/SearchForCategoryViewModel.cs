/*
 * Runs a category picker. FindCategory prefills the search with a given category's description,
 * loads the first page behind a busy indicator and pushes the view. It then waits on a
 * TaskCompletionSource that DismissView completes. Choosing a category returns that category.
 * Cancelling returns the category passed in, or null if none was given. Paging and the empty-list
 * messages follow the same pattern as the price list's category tab.
 */
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

namespace JalneTia;

public class SearchForCategoryViewModel : ViewModel
{
    private readonly IBusyIndicatorService _busyIndicatorService;
    /// <summary>
    /// Created anew by each FindCategory call and completed by DismissView; TrySetResult keeps a
    /// second dismissal from throwing.
    /// </summary>
    private TaskCompletionSource<ProductGroupEntity> _tcs;
    private ProductGroupEntity _category;
    public string SearchCategoryText { get; set; } = "";

    private int _currentCategoryPageIndex = 0;
    private bool _isLoadMoreCategoriesVisible = false;

    public bool IsLoadMoreCategoriesVisible
    {
        get => _isLoadMoreCategoriesVisible;
        private set => SetProperty(ref _isLoadMoreCategoriesVisible, value);
    }

    public FastObservableCollection<ProductGroupEntity> CategoryListItems { get; } = new();

    public string CategoryEmptyOrNoMatch
    {
        get
        {
            if (CategoryListItems.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(SearchCategoryText))
                {
                    return AppStrings.NoPriceListCategories;
                }

                return AppStrings.NoMatchingPriceListCategory;
            }

            return "";
        }
    }

    /// <summary>
    /// Has no loading check; SearchForCategory raises it after each search instead.
    /// </summary>
    public bool ShowCategoryNoMatchMessage =>
        !string.IsNullOrWhiteSpace(CategoryEmptyOrNoMatch);

    public IAsyncRelayCommand LoadMoreCategoriesCommand { get; }
    public Command<ProductGroupEntity> CategoryFoundCommand { get; }
    public System.Windows.Input.ICommand CancelCommand { get; }

    public SearchForCategoryViewModel(IWorkspace workspace) : base(workspace)
    {
        _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
        LoadMoreCategoriesCommand = new AsyncRelayCommand(LoadMoreCategories);
        CategoryFoundCommand = new Command<ProductGroupEntity>(DismissView);
        CancelCommand = new Command(() => DismissView(_category));
    }

    /// <summary>
    /// The counter is advanced before the request, so the first call after a search asks for page
    /// 1.
    /// </summary>
    private async Task LoadMoreCategories()
    {
        await _busyIndicatorService.ShowAsync();
        await SearchForCategory(++_currentCategoryPageIndex);
        await _busyIndicatorService.HideAsync();
    }

    public async Task<ProductGroupEntity> FindCategory(ProductGroupEntity productGroup)
    {
        // The source exists before the view is pushed, so any dismissal from the view has a task
        // to complete.
        _tcs = new TaskCompletionSource<ProductGroupEntity>();
        if (productGroup != null)
        {
            _category = productGroup;
            SearchCategoryText = _category.Description;
        }

        await _busyIndicatorService.ShowAsync();
        await SearchForCategory();
        await _busyIndicatorService.HideAsync();
        PushViewOnToWorkspace();

        return await _tcs.Task;
    }

    public async Task SearchForCategory(int pageIndex = 0)
    {
        ProductGroupData categoryData = await ProductRequests.GetProductGroups(
            ProductListFilter.Active,
            SearchCategoryText,
            pageIndex,
            PriceListViewModel.PageSize);

        if (categoryData is not null)
        {
            categoryData.AttachToDomainContext(MellatraDomainContext.Default);

            if (pageIndex == 0)
            {
                _currentCategoryPageIndex = 0;
                CategoryListItems.Fill(categoryData.AttachedProductGroups);
            }
            else
            {
                CategoryListItems.AddRange(categoryData.AttachedProductGroups);
            }

            IsLoadMoreCategoriesVisible =
                AreThereMoreItems(categoryData.TotalProductGroups, pageIndex);
        }

        // Raised whether or not a result came back, so the messages follow the list after every
        // search.
        RaisePropertyChanged(nameof(CategoryEmptyOrNoMatch));
        RaisePropertyChanged(nameof(ShowCategoryNoMatchMessage));
    }

    private static bool AreThereMoreItems(int? totalItems, int pageIndex)
    {
        // Pages are counted at 20 rows here: 45 groups gives ceiling(2.25) = 3 pages, so pages 0
        // and 1 show load-more and page 2 hides it. A null total gives 0 pages and hides it.
        int totalPages = (int)Math.Ceiling(((decimal?)totalItems).GetValueOrDefault() / 20);
        return pageIndex < totalPages - 1;
    }

    public void DismissView(ProductGroupEntity category = null)
    {
        // A null argument falls back to the category FindCategory received, which is also what
        // CancelCommand passes.
        _tcs?.TrySetResult(category ?? _category);
        PopViewFromWorkspace();
    }
}
