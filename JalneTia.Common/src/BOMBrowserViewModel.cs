/*
 * Shows the BOMs of one group in pages of 20 and lets the user pick one. BeginSelectBOM loads the
 * first page and pushes the view only if that load succeeds. GetBOMs serves refresh, search and
 * later pages alike, with _pageIndex holding the page to fetch next. SelectBOMCompleted pops the
 * view before calling back.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia {
    public class BOMBrowserViewModel : ViewModel {
        Action<BOMEntity> _callback;
        FastObservableCollection<BOMEntity> _boms = new FastObservableCollection<BOMEntity>();
        BOMGroupEntity _bomGroup;
        string _searchQuery;
        int _pageIndex;
        bool _isLoadMoreVisible;

        public string Caption { get { return _bomGroup.Description; } }
        public FastObservableCollection<BOMEntity> BOMs { get { return _boms; } }
        public bool IsLoadMoreVisible {
            get { return _isLoadMoreVisible; }
            private set { SetProperty(ref _isLoadMoreVisible, value); }
        }
        public int PageSize { get { return 20; } }

        public BOMBrowserViewModel(IWorkspace workspace) : base(workspace) {
        }

        public async void BeginSelectBOM(BOMGroupEntity bomGroup, Action<BOMEntity> callback) {
            _bomGroup = bomGroup;
            _callback = callback;

            // On failure nothing is pushed and the callback is never invoked.
            var success = await RefreshBOMs();
            if (!success) {
                return;
            }

            PushViewOnToWorkspace();
        }

        public void SelectBOMCompleted(BOMEntity product) {
            PopViewFromWorkspace(TransitionAnimation.None);
            _callback(product);
        }

        public async Task<bool> GetBOMs() {
            var bomData = await ProductRequests.GetKitsForGroup(_bomGroup, _searchQuery, _pageIndex);
            if (bomData == null) {
                EndLoadingAnalytics();
                return false;
            }

            bomData.AttachToDomainContext(MellatraDomainContext.Default);

            // Page 0 replaces the collection; later pages are appended to it.
            if (_pageIndex == 0) {
                BOMs.Fill(bomData.AttachedBOMs);
            } else {
                foreach (var bom in bomData.AttachedBOMs) {
                    BOMs.Add(bom);
                }
            }

            // With 45 BOMs, ceil(45 / 20) = 3 pages, so load-more shows after pages 0 and 1 and
            // hides after page 2. With 0 BOMs totalPages is 0, and it stays hidden.
            var totalPages = (int)Math.Ceiling(bomData.TotalBOMs / (decimal)PageSize);
            IsLoadMoreVisible = _pageIndex < totalPages - 1;

            // Advanced only after a successful load, so a failed request fetches the same page
            // again next time.
            _pageIndex++;

            EndLoadingAnalytics();

            return true;
        }

        public async Task SearchForBOMs(string searchText) {
            _searchQuery = searchText;
            // A new search starts again from the first page; unlike RefreshBOMs it shows no busy
            // indicator.
            _pageIndex = 0;

            await GetBOMs();
        }

        public async Task<bool> RefreshBOMs() {
            ShowBusyIndicator();

            _pageIndex = 0;
            var success = await GetBOMs();

            HideBusyIndicator();

            return success;
        }

        public async Task<bool> AddNewBOM() {
            var result = await SettingsHelper.AddNewKit(Workspace);
            return result.Item1;
        }
    }
}
