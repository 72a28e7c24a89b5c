using System.Windows.Input;

namespace JalneTia
{
    /// <summary>
    /// Address search screen: matches come from SearchRequests as the user types; picking one,
    /// entering an address by hand or cancelling completes the search.
    /// </summary>
    public class SearchForAddressViewModel : ViewModel
    {
        private TaskCompletionSource<GeoAddress> _result;
        private bool _isSearching;

        public FastObservableCollection<GeoAddress> AddressMatches { get; } = new FastObservableCollection<GeoAddress>();

        public bool HasNoAddressMatches => !AddressMatches.Any();

        public ICommand AddressFoundCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand EnterAddressManuallyCommand { get; }

        public SearchForAddressViewModel(IWorkspace workspace) : base(workspace)
        {
            AddressFoundCommand = new Command<GeoAddress>(address => Complete(address));
            CancelCommand = new Command(() => Complete(null));
            EnterAddressManuallyCommand = new Command(EnterAddressManually);
        }

        /// <summary>
        /// Presents the search and returns the chosen address, or null when cancelled.
        /// </summary>
        public async Task<GeoAddress> SearchAsync()
        {
            _result = new TaskCompletionSource<GeoAddress>();
            await PresentModalViewAsync(TransitionAnimation.Slide);
            return await _result.Task;
        }

        public void StartSearch()
        {
            _isSearching = true;
        }

        public void EndSearch()
        {
            _isSearching = false;
        }

        public async Task SearchForAddressAsync(string searchText)
        {
            if (!_isSearching || string.IsNullOrWhiteSpace(searchText))
            {
                AddressMatches.Clear();
                RaisePropertyChanged(nameof(HasNoAddressMatches));
                return;
            }

            // A failed search (null) empties the list.
            AddressMatches.Fill(await SearchRequests.SearchForAddress(searchText));
            RaisePropertyChanged(nameof(HasNoAddressMatches));
        }

        private void EnterAddressManually()
        {
            new AddressDetailViewModel(Workspace, AppStrings.JobSiteAddress, null, address => Complete(address)).Edit();
        }

        private void Complete(GeoAddress address)
        {
            DismissModalView(TransitionAnimation.Slide);
            _result?.TrySetResult(address);
        }
    }
}
