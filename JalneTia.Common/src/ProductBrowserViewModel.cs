/*
 * Lets the user pick a product from a group through a paged, searchable list shown on a workspace,
 * or create one, then hands the product to a callback. BeginSelectProduct loads page 0 before
 * pushing the view. GetProducts replaces the list on page 0, appends on later pages, and advances
 * the page index after each successful load.
 */
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

namespace JalneTia;
public class ProductBrowserViewModel : ViewModel
{
    readonly IBusyIndicatorService _busyIndicatorService;

    System.Action<ProductEntity> _callback;
    ProductGroupEntity _productGroup;
    string _searchQuery;
    int _pageIndex;
    bool _isLoadMoreVisible;

    public string Caption
    {
        get { return _productGroup.Description; }
    }
    public bool IsLoadMoreVisible
    {
        get { return _isLoadMoreVisible; }
        private set { SetProperty(ref _isLoadMoreVisible, value); }
    }
    public int PageSize
    {
        get { return ProductRequests.ProductRequestPageSize; }
    }

    public FastObservableCollection<ProductEntity> Products { get; } = new();

    #region Constructors

    public ProductBrowserViewModel(IWorkspace workspace)
      : base(workspace)
    {
        _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
    }

    #endregion Constructors

    #region Public Methods

    public async void BeginSelectProduct(ProductGroupEntity productGroup, System.Action<ProductEntity> callback)
    {
        _productGroup = productGroup;
        _callback = callback;

        // If the first page fails to load, the view is never shown and the callback is never
        // invoked.
        if (await RefreshProducts())
            PushViewOnToWorkspace(TransitionAnimation.Slide);
    }

    public void SelectProductCompleted(ProductEntity product)
    {
        PopViewFromWorkspace(TransitionAnimation.None);
        _callback(product);
    }

    public async Task<bool> GetProducts()
    {
        var productData = await ProductRequests.GetProductsForGroup(_productGroup, _searchQuery, _pageIndex);
        if (productData == null)
        {
            EndLoadingAnalytics();
            return false;
        }

        productData.AttachToDomainContext(MellatraDomainContext.Default);
        if (_pageIndex == 0)
            Products.Fill(productData.AttachedProducts);
        else
        {
            foreach (var product in productData.AttachedProducts)
                Products.Add(product);
        }
        // Decimal division avoids truncating before rounding up: 45 products with a page size of
        // 20 give 3 pages, so "load more" stays visible after indices 0 and 1 and hides after
        // index 2; 0 products give 0 pages and hide it.
        var pageCount = (int)Math.Ceiling((decimal)productData.TotalProducts / (decimal)PageSize);
        IsLoadMoreVisible = _pageIndex < pageCount - 1;
        _pageIndex++;

        EndLoadingAnalytics();
        return true;
    }

    public async Task SearchForProducts(string searchText)
    {
        _searchQuery = searchText;
        _pageIndex = 0;

        await GetProducts();
    }

    public async Task<bool> RefreshProducts()
    {
        _pageIndex = 0;

        await _busyIndicatorService.ShowAsync(null);

        var result = await GetProducts();

        await _busyIndicatorService.HideAsync();

        return result;
    }

    public async void AddNewProduct()
    {
        var (success, newProduct) = await SettingsHelper.AddNewPriceListItem(Workspace, _productGroup);
        // A failed or cancelled add leaves the browser open.
        if (!success || newProduct == null)
            return;

        SelectProductCompleted(newProduct);
    }

    #endregion Public Methods
}
