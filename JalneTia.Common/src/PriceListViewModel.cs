/*
 * Backs a price list screen with three tabs (active products, product categories and archived
 * products), each with its own search text, page counter, paged list, load-more flag and
 * empty-list message. Searches go through ProductRequests and attach their results to the shared
 * domain context. A page-zero request replaces the list and any later page is appended to it. The
 * selected tab decides which list a tab switch reloads. IsLoading brackets each search, so the
 * empty and no-match messages are re-announced when a search starts and when it ends.
 */
namespace JalneTia;

public class PriceListViewModel : ViewModel
{
    /// <summary>
    /// Shared page size, also read by SearchForCategoryViewModel; each request asks for this many
    /// rows and AreThereMoreItems divides totals by it.
    /// </summary>
    public static int PageSize => ProductRequests.ProductRequestPageSize;
    public string SearchProductText { get; set; } = "";

    /// <summary>
    /// Index of the last product page requested; reset to zero by a page-zero search and advanced
    /// before each load-more request.
    /// </summary>
    private int _currentPageIndex = 0;
    private bool _isLoadMoreVisible = false;

    public bool IsLoadMoreVisible
    {
        get => _isLoadMoreVisible;
        private set => SetProperty(ref _isLoadMoreVisible, value);
    }

    public FastObservableCollection<ProductEntity> PriceListItems { get; } = new();

    /// <summary>
    /// Yields the text for an empty product list: one message when there is no search text, another
    /// when a search matched nothing, and an empty string while the list has items, which
    /// ShowPriceListNoMatchMessage reads as hidden.
    /// </summary>
    public string PriceListEmptyOrNoMatch
    {
        get
        {
            if (PriceListItems.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(SearchProductText))
                {
                    return AppStrings.NoPriceListItems;
                }

                return AppStrings.NoMatchingPriceListItems;
            }

            return "";
        }
    }

    /// <summary>
    /// Hidden while a search is running, so the message only reflects finished results.
    /// </summary>
    public bool ShowPriceListNoMatchMessage =>
        !string.IsNullOrWhiteSpace(PriceListEmptyOrNoMatch) && !IsLoading;

    public Command LoadMoreCommand { get; }
    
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

    public bool ShowCategoryNoMatchMessage =>
        !string.IsNullOrWhiteSpace(CategoryEmptyOrNoMatch) && !IsLoading;

    public Command LoadMoreCategoriesCommand { get; }
    
    private int _currentArchivedPageIndex = 0;
    private bool _isLoadMoreArchivedVisible = false;

    public string SearchArchivedText { get; set; } = "";

    public bool IsLoadMoreArchivedVisible
    {
        get => _isLoadMoreArchivedVisible;
        private set => SetProperty(ref _isLoadMoreArchivedVisible, value);
    }

    public FastObservableCollection<ProductEntity> ArchivedPriceList { get; } = new();

    /// <summary>
    /// With a search text set, the archived tab reuses the product list's no-match text; only the
    /// unsearched empty case has its own archived message.
    /// </summary>
    public string ArchivedEmptyOrNoMatch
    {
        get
        {
            if (ArchivedPriceList.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(SearchArchivedText))
                {
                    return AppStrings.NoArchivedPriceListItems;
                }

                return AppStrings.NoMatchingPriceListItems;
            }

            return "";
        }
    }

    public bool ShowArchivedNoMatchMessage =>
        !string.IsNullOrWhiteSpace(ArchivedEmptyOrNoMatch) && !IsLoading;

    public Command LoadMoreArchivedCommand { get; }

    public PriceListViewModel(IWorkspace workspace) : base(workspace)
    {
        
        LoadMoreCommand = new Command(LoadMore);
        LoadMoreCategoriesCommand = new Command(LoadMoreCategories);
        LoadMoreArchivedCommand = new Command(LoadMoreArchived);
        
        AddCommand = new Command(AddEntity);
    }

    private PriceListTab _selectedTab = PriceListTab.Items;

    public PriceListTab SelectedTab
    {
        get => _selectedTab;
        set
        {
            // Assigning the tab that is already selected stops here, so it neither re-raises the
            // visibility flags nor reloads a list.
            if (!SetProperty(ref _selectedTab, value))
            {
                return;
            }
            
            RaisePropertyChanged(nameof(IsProductListVisible));
            RaisePropertyChanged(nameof(IsCategoryListVisible));
            RaisePropertyChanged(nameof(IsArchivedListVisible));

            RefreshList();
        }
    }

    public bool IsProductListVisible => SelectedTab == PriceListTab.Items;
    
    public bool IsCategoryListVisible => SelectedTab == PriceListTab.Categories;
    public bool IsArchivedListVisible => SelectedTab == PriceListTab.Archived;

    public System.Windows.Input.ICommand AddCommand { get; }

    /// <summary>
    /// Offers two creation entries and a help entry; each action is an async void lambda, so the
    /// sheet starts the add flow and does not await it.
    /// </summary>
    private void AddEntity()
    {
        ActionSheetItems actionSheetItems = new ActionSheetItems(Workspace);

        actionSheetItems.Add(
            caption: AppStrings.NewPriceListItem,
            action: async void () => await AddProduct(),
            buttonType: ActionSheetButtonType.Other);

        actionSheetItems.Add(
            caption: AppStrings.NewPriceListCategory,
            action: async void () => await AddCategory(),
            buttonType: ActionSheetButtonType.Other);

        actionSheetItems.AddHelp(ScreenName);
        actionSheetItems.PresentActionSheet();
    }

    private async Task AddProduct()
    {
        ProductEntity newProduct = new ProductEntity()
        {
            Id = Guid.NewGuid(),
            TaxRateId = AppContext.Current.SystemOptions.DefaultTaxRate.Id,
            PurchaseTaxRateId = AppContext.Current.SystemOptions.DefaultTaxRate.Id,
            PricingMethod = ProductPricingMethod.MarkupPercent
        };

        // The new product is added to the domain context before its detail view opens.
        MellatraDomainContext.Default.Products.Add(newProduct);

        PriceListItemViewModel priceListItemViewModel = new PriceListItemViewModel(Workspace, newProduct);
        if (await priceListItemViewModel.ShowDetailView())
        {
            // Placed at the top without a reload, so the current paging and search filter are left
            // untouched; the empty-list message is re-read, as the list is no longer empty.
            PriceListItems.Insert(0, newProduct);
            OnLoaded();
        }
    }

    /// <summary>
    /// If the detail view returns true, the Items tab reloads from page zero, and the Archived tab
    /// reloads only when the product is no longer archived, so an unarchived product leaves that
    /// list. The Categories tab has no case and is not reloaded.
    /// </summary>
    public async void EditProduct(ProductEntity productEntity)
    {
        PriceListItemViewModel priceListItemViewModel = new PriceListItemViewModel(Workspace, productEntity);
        if (await priceListItemViewModel.ShowDetailView())
        {
            switch (SelectedTab)
            {
                case PriceListTab.Items:
                    await SearchForProduct().ConfigureAwait(false);
                    break;
                case PriceListTab.Archived when !productEntity.IsArchived:
                    await SearchForArchived().ConfigureAwait(false);
                    break;
            }
        }
    }

    private async Task AddCategory()
    {
        ProductGroupEntity newCategory = new ProductGroupEntity()
        {
            Id = Guid.NewGuid(),
        };

        MellatraDomainContext.Default.ProductGroups.Add(newCategory);

        CategoryDetailViewModel detailViewModel = new CategoryDetailViewModel(Workspace, newCategory);
        // A cancelled detail view takes the new category back out of the domain context, and the
        // category list is left untouched.
        if (!await detailViewModel.ShowDetailView())
        {
            MellatraDomainContext.Default.ProductGroups.Remove(newCategory);
            return;
        }

        CategoryListItems.Insert(0, newCategory);
        OnLoaded();
    }

    public async Task EditCategory(ProductGroupEntity category)
    {
        CategoryDetailViewModel detailViewModel = new CategoryDetailViewModel(Workspace, category);
        // Only an archived category needs the list reloaded; it reloads from page zero, which
        // replaces the list, so the archived category drops out.
        if (await detailViewModel.ShowDetailView() && category.IsArchived)
        {
            await SearchForCategory().ConfigureAwait(false);
        }
    }
    
    /// <summary>
    /// Pre-increment: the first load-more after a page-zero search requests page 1, and the counter
    /// keeps the new index even if the request returns nothing.
    /// </summary>
    private async void LoadMoreArchived()
    {
        await SearchForArchived(++_currentArchivedPageIndex).ConfigureAwait(false);
    }

    private async void LoadMoreCategories()
    {
        await SearchForCategory(++_currentCategoryPageIndex).ConfigureAwait(false);
    }

    private async void LoadMore()
    {
        await SearchForProduct(++_currentPageIndex).ConfigureAwait(false);
    }

    /// <summary>
    /// Reloads the selected tab from page zero only when that tab's search text is blank; with a
    /// search text, the list already filtered by that text is kept as it is.
    /// </summary>
    private async void RefreshList()
    {
        switch (SelectedTab)
        {
            case PriceListTab.Items when string.IsNullOrWhiteSpace(SearchProductText):
                await SearchForProduct().ConfigureAwait(false);
                break;
            case PriceListTab.Archived when string.IsNullOrWhiteSpace(SearchArchivedText):
                await SearchForArchived().ConfigureAwait(false);
                break;
            case PriceListTab.Categories when string.IsNullOrWhiteSpace(SearchCategoryText):
                await SearchForCategory().ConfigureAwait(false);
                break;
        }
    }

    /// <summary>
    /// The view is pushed first and the first product page is loaded into it; the other tabs load
    /// when first selected through SelectedTab.
    /// </summary>
    public async void LoadAndView()
    {
        PushViewOnToWorkspace();

        await SearchForProduct().ConfigureAwait(false);
    }

    /// <summary>
    /// Shared paging step for both product lists. searchFunc gets the page index, and its result is
    /// attached to the domain context. Page zero then replaces the list through Fill, and any other
    /// page is appended. A null result leaves the list alone, and its missing total makes
    /// AreThereMoreItems return false, which hides the load-more button.
    /// </summary>
    private async Task<bool> SearchForItems<T>(
        Func<int, Task<T>> searchFunc, 
        FastObservableCollection<ProductEntity> productList, 
        int pageIndex = 0) where T : ProductData
    {
        T productData = await searchFunc(pageIndex);

        if (productData is not null)
        {
            productData.AttachToDomainContext(MellatraDomainContext.Default);

            if (pageIndex == 0)
            {
                productList.Fill(productData.AttachedProducts);
            }
            else
            {
                productList.AddRange(productData.AttachedProducts);
            }
        }

        return AreThereMoreItems(productData?.TotalProducts, pageIndex);
    }

    public async Task SearchForProduct(int pageIndex = 0)
    {
        // A fresh search restarts paging, so the next LoadMore asks for page 1 instead of
        // continuing an earlier search's count.
        if (pageIndex == 0)
        {
            _currentPageIndex = 0;
        }

        // Setting IsLoading re-raises the message properties, which stay hidden until it is
        // cleared after the results are in.
        IsLoading = true;
        IsLoadMoreVisible = await SearchForItems<ProductData>(
            async pageIdx => await ProductRequests.GetProductList(
                ProductListFilter.Active, 
                SearchProductText, 
                pageIdx,
                PageSize),
            PriceListItems, 
            pageIndex);

        IsLoading = false;
    }

    public async Task SearchForArchived(int pageIndex = 0)
    {
        if (pageIndex == 0)
        {
            _currentArchivedPageIndex = 0;
        }

        IsLoading = true;
        IsLoadMoreArchivedVisible = await SearchForItems<ProductData>(
            async pageIdx => await ProductRequests.GetProductList(
                ProductListFilter.Archived, 
                SearchArchivedText, 
                pageIdx,
                PageSize),
            ArchivedPriceList,
            pageIndex);

        IsLoading = false;
    }

    /// <summary>
    /// Unlike the product searches, the page counter is reset only when a result arrives, and a
    /// null result leaves both the list and IsLoadMoreCategoriesVisible unchanged.
    /// </summary>
    public async Task SearchForCategory(int pageIndex = 0)
    {
        IsLoading = true;
        ProductGroupData categoryData = await ProductRequests.GetProductGroups(
            ProductListFilter.Active, 
            SearchCategoryText, 
            pageIndex, 
            PageSize);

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

        IsLoading = false;
    }

    public void DismissView()
    {
        PopViewFromWorkspace();
    }

    /// <summary>
    /// The decimal cast keeps the fraction that integer division would drop before rounding up. For
    /// example, 45 items at a page size of 20 gives ceiling(2.25) = 3 pages, so pages 0 and 1 show
    /// the button and page 2 hides it. A null total counts as 0 pages, and 0 &lt; -1 is false.
    /// </summary>
    private static bool AreThereMoreItems(int? totalItems, int pageIndex)
    {
        int totalPages = (int)Math.Ceiling(((decimal?)totalItems).GetValueOrDefault() / PageSize);
        return pageIndex < totalPages - 1;
    }

    private void OnLoaded()
    {
        RaisePropertyChanged(nameof(PriceListEmptyOrNoMatch));
        RaisePropertyChanged(nameof(ShowPriceListNoMatchMessage));
        RaisePropertyChanged(nameof(ArchivedEmptyOrNoMatch));
        RaisePropertyChanged(nameof(ShowArchivedNoMatchMessage));
        RaisePropertyChanged(nameof(CategoryEmptyOrNoMatch));
        RaisePropertyChanged(nameof(ShowCategoryNoMatchMessage));
    }
    
    private bool _isLoading = false;
    
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            // The empty and no-match messages depend on IsLoading, so they are re-announced on
            // every change of it (and after an item is added).
            if(SetProperty(ref _isLoading, value))
            {
                OnLoaded();                
            }
        }
    }
}
