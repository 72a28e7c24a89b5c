/*
 * First step of BOM selection. It lists BOM groups in pages of 20, then opens a
 * BOMBrowserViewModel for the group the user taps. The final callback receives a BOM, not a group,
 * after both browser views have been popped. Paging matches the BOM browser: _pageIndex names the
 * next page, page 0 replaces the list, and later pages append.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia {
    public class BOMGroupBrowserViewModel : ViewModel {
        Action<BOMEntity> _callback;
        FastObservableCollection<BOMGroupEntity> _bomGroups = new FastObservableCollection<BOMGroupEntity>();
        string _searchQuery;
        int _pageIndex;
        bool _isLoadMoreVisible;

        public int PageSize { get { return 20; } }
        public FastObservableCollection<BOMGroupEntity> BOMGroups { get { return _bomGroups; } }
        public bool IsLoadMoreVisible {
            get { return _isLoadMoreVisible; }
            private set { SetProperty(ref _isLoadMoreVisible, value); }
        }

        public BOMGroupBrowserViewModel(IWorkspace workspace) : base(workspace) {
        }

        public async void BeginSelectBOM(Action<BOMEntity> callback) {
            _callback = callback;

            // The view is pushed only when the first page loads.
            var success = await RefreshBOMGroups();
            if (!success) {
                return;
            }

            PushViewOnToWorkspace();
        }

        public async Task<bool> GetBOMGroups() {
            var bomGroupData = await ProductRequests.GetBOMGroups(_searchQuery, _pageIndex);
            if (bomGroupData == null) {
                EndLoadingAnalytics();
                return false;
            }

            if (_pageIndex == 0) {
                BOMGroups.Fill(bomGroupData.BOMGroups);
            } else {
                foreach (var bomGroup in bomGroupData.BOMGroups) {
                    BOMGroups.Add(bomGroup);
                }
            }

            // With 21 groups there are ceil(21 / 20) = 2 pages, so load-more shows after page 0
            // and hides after page 1.
            var totalPages = (int)Math.Ceiling(bomGroupData.TotalBOMGroups / (decimal)PageSize);
            IsLoadMoreVisible = _pageIndex < totalPages - 1;

            _pageIndex++;

            EndLoadingAnalytics();

            return true;
        }

        public async Task SearchForBOMGroups(string searchText) {
            _searchQuery = searchText;
            _pageIndex = 0;

            await GetBOMGroups();
        }

        public async Task<bool> RefreshBOMGroups() {
            ShowBusyIndicator();

            _pageIndex = 0;
            var success = await GetBOMGroups();

            HideBusyIndicator();

            return success;
        }

        public void SelectBOMForGroup(BOMGroupEntity bomGroup) {
            var viewModel = new BOMBrowserViewModel(Workspace);
            // BOMBrowserViewModel pops its own view before invoking this delegate, which then pops
            // the group list and passes the chosen BOM to _callback.
            viewModel.BeginSelectBOM(bomGroup, bom => {
                PopViewFromWorkspace(TransitionAnimation.None);
                _callback(bom);
            });
        }
    }
}
