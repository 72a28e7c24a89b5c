using System;
using System.Threading.Tasks;

namespace JalneTia {
    /// <summary>
    /// Pages through the active product categories; picking a category opens its products, and
    /// the chosen product is passed to the callback.
    /// </summary>
    public class ProductGroupBrowserViewModel : ViewModel {
        Action<ProductEntity> _callback;
        string _searchQuery;
        int _pageIndex;
        bool _isLoadMoreVisible;

        public int PageSize { get { return ProductRequests.ProductRequestPageSize; } }
        public FastObservableCollection<ProductGroupEntity> ProductGroups { get; } = new FastObservableCollection<ProductGroupEntity>();
        public bool IsLoadMoreVisible {
            get { return _isLoadMoreVisible; }
            private set { SetProperty(ref _isLoadMoreVisible, value); }
        }

        public ProductGroupBrowserViewModel(IWorkspace workspace) : base(workspace) {
        }

        public async void BeginSelectProduct(Action<ProductEntity> callback) {
            _callback = callback;

            if (!await RefreshProductGroups()) {
                return;
            }

            PushViewOnToWorkspace();
        }

        public async Task<bool> GetProductGroups() {
            var productGroupData = await ProductRequests.GetProductGroups(ProductListFilter.Active, _searchQuery, _pageIndex, PageSize);
            if (productGroupData == null) {
                EndLoadingAnalytics();
                return false;
            }

            productGroupData.AttachToDomainContext(MellatraDomainContext.Default);

            // Page 0 replaces the list and later pages append, as in the kit group browser.
            if (_pageIndex == 0) {
                ProductGroups.Fill(productGroupData.AttachedProductGroups);
            } else {
                ProductGroups.AddRange(productGroupData.AttachedProductGroups);
            }

            var totalPages = (int)Math.Ceiling(productGroupData.TotalProductGroups / (decimal)PageSize);
            IsLoadMoreVisible = _pageIndex < totalPages - 1;

            _pageIndex++;

            EndLoadingAnalytics();

            return true;
        }

        public async Task SearchForProductGroups(string searchText) {
            _searchQuery = searchText;
            _pageIndex = 0;

            await GetProductGroups();
        }

        public async Task<bool> RefreshProductGroups() {
            ShowBusyIndicator();

            _pageIndex = 0;
            var success = await GetProductGroups();

            HideBusyIndicator();

            return success;
        }

        /// <summary>
        /// The product browser closes itself first, then this closes the category browser, so both
        /// are gone before the caller gets the product.
        /// </summary>
        public void SelectProductForGroup(ProductGroupEntity productGroup) {
            var viewModel = new ProductBrowserViewModel(Workspace);
            viewModel.BeginSelectProduct(productGroup, product => {
                PopViewFromWorkspace(TransitionAnimation.None);
                _callback(product);
            });
        }
    }
}
