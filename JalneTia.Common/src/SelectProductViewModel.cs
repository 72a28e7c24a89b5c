/*
 * Lets the user pick one product by paged text search, by browsing product groups or by adding a
 * new price list item, and reports the pick when the view is dismissed. BeginSelectProduct must
 * run first to store the callback and the starting product. SearchForProducts restarts at the
 * first page and LoadMoreProducts appends the next one, both through GetProducts.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class SelectProductViewModel : ViewModel
    {
        Action<ProductEntity> _callback;
        ProductEntity _originalProduct;
        string _searchQuery;
        int _pageIndex;
        int _pageCount;
        ProductEntity _selectedProduct;

        public bool IsLoadMoreVisible
        {
           // With a page size of 20 and 45 results the page count is 3, so Load more shows on
           // pages 0 and 1 and hides on page 2; with no search the count is 0 and it stays hidden.
           get { return _pageIndex < _pageCount - 1; }
        }

        public int PageSize
        {
            get { return SearchRequests.PageSize; }
        }

        public ProductEntity SelectedProduct
        {
            get { return _selectedProduct; }
            set { SetProperty(ref _selectedProduct, value); }
        }

        public FastObservableCollection<ProductEntity> Products
        {
            get;
        } = new FastObservableCollection<ProductEntity>();

        public SelectProductViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void BeginSelectProduct(ProductEntity selectedProduct, bool animate, Action<ProductEntity> callback)
        {
            _callback = callback;
            _originalProduct = selectedProduct;

            SelectedProduct = selectedProduct;

            // Seeding the list with the current product lets it appear before any search has run.
            if (selectedProduct != null)
                Products.Fill(new[] { selectedProduct });

            TransitionAnimation animation = animate ? TransitionAnimation.Slide : TransitionAnimation.None;
            
            PushViewOnToWorkspace(animation);
        }

        void SelectProductCompleted()
        {
            _callback(SelectedProduct);
        }

        public async Task SearchForProducts(string searchText)
        {
            _searchQuery = searchText;
            _pageIndex = 0;
            await GetProducts();
        }

        public async Task LoadMoreProducts()
        {
            _pageIndex++;
            await GetProducts();
        }

        public void BrowseProducts()
        {
            var browseProducts = new ProductGroupBrowserViewModel(Workspace);
            browseProducts.BeginSelectProduct(async (product) =>
                {
                    SelectedProduct = product;
                    await PopViewFromWorkspaceAsync();
                }
            );
        }

        async Task GetProducts()
        {
            if (string.IsNullOrEmpty(_searchQuery))
            {
                Products.Clear();
                SelectedProduct = null;
                _pageCount = 0;

                RaisePropertyChanged(nameof(IsLoadMoreVisible));

                return;
            }

            var data = await SearchRequests.SearchForProduct(_searchQuery, _pageIndex);

            // The selection is cleared as soon as the search returns, even when it returns null.
            SelectedProduct = null;

            // A failed Load more steps the page back, so the next one asks for it again.
            if (data == null)
            {
                if (_pageIndex > 0)
                    _pageIndex--;
                return;
            }

            // The first page replaces the list and later pages are appended to it.
            if (_pageIndex == 0)
                Products.Fill(data.AttachedProducts);
            else
            {
                foreach (ProductEntity product in data.AttachedProducts)
                {
                    Products.Add(product);
                }
            }
            
            // Rounded up so that a partial last page still counts as a page.
            _pageCount = (int)Math.Ceiling((decimal)data.TotalProducts / (decimal)PageSize);
            
            RaisePropertyChanged(nameof(IsLoadMoreVisible));
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Dismissing the view is how the pick is delivered: the callback always receives
            // SelectedProduct, which may be null, and the dismissal always goes ahead.
            SelectProductCompleted();
            return true;
        }

        public async void AddNewProduct()
        {
            var (pricesHasChanged, product) = await SettingsHelper.AddNewPriceListItem(Workspace);

            if (product == null)
                return;

            // A new product is taken only when the add flow reports changed prices, and then the
            // view is popped; otherwise the selection reverts to the product passed to
            // BeginSelectProduct.
            SelectedProduct = pricesHasChanged ? product : _originalProduct;

            if (pricesHasChanged) await PopViewFromWorkspaceAsync();
        }
    }
}
