/*
 * Base for paged, filtered entity lists whose filter is kept in persisted list settings. Setting a
 * different Filter stores and saves it, then reloads from the first page, while GetMoreItemsAsync
 * loads the next page and appends it. Subclasses supply GetItems, which is told whether to clear
 * the list and whether to show page loading. PagingDetails carries the page index, page size,
 * search text and load-more flag shared with the view.
 */
namespace JalneTia
{
    public abstract class ListBaseViewModel<T, TFilter> : BaseMenuViewModel where T : Entity, new() where TFilter : new()
    {
        /// <summary>
        /// Holds the current filter; GetItemsAsync writes it and persists it through
        /// UserSettingsHelper.
        /// </summary>
        protected readonly IListSettings<TFilter> Settings;

        public PagingDetails PagingDetails { get; set; }

        public virtual TFilter Filter
        {
            get { return Settings.Filter; }
            set
            {
                // Skips the reload when the new filter equals the stored one.
                if (System.Collections.Generic.EqualityComparer<TFilter>.Default.Equals(Settings.Filter, value))
                    return;

                // Not awaited, so the setter returns while the reload runs; the setter raises no
                // change notification itself.
                GetItemsAsync(value);
            }
        }

        public string SearchText
        {
            get { return PagingDetails.SearchQuery; }
            set
            {
                // Stores the text only; no reload happens here.
                PagingDetails.SearchQuery = value;
                RaisePropertyChanged("SearchText");
            }
        }

        public bool IsLoadMoreVisible
        {
            get { return PagingDetails.IsLoadMoreVisible; }
            set
            {
                PagingDetails.IsLoadMoreVisible = value;
                RaisePropertyChanged("IsLoadMoreVisible");
            }
        }


        public FastObservableCollection<T> BaseEntities { get; } = new FastObservableCollection<T>();

        public ListBaseViewModel(IWorkspace workspace, IListSettings<TFilter> settings) : base(workspace)
        {
            PagingDetails = new PagingDetails();
            Settings = settings;
        }

        protected override async void OnLoadDefaultData()
        {
            // Re-notifies Filter so the view reads the stored filter, then loads the first page.
            base.RaisePropertyChanged("Filter");
            
            await RefreshItems();
        }

        public virtual async Task GetItemsAsync(TFilter filter)
        {
            Settings.Filter = filter;

            UserSettingsHelper.SaveSettings(Settings);

            await RefreshItems();
        }

        protected abstract Task<bool> GetItems(bool clear, bool showPageLoading = true);

        public virtual async Task<bool> GetMoreItemsAsync()
        {
            // Advances to the next page and appends it (clear false) without the full-page loading
            // indicator.
            // A page that fails to load is stepped back, so the next call asks for it again.
            PagingDetails.PageIndex++;
            if (!await GetItems(false, false))
            {
                PagingDetails.PageIndex--;
                return false;
            }

            return true;
        }

        public virtual async Task<bool> RefreshItems()
        {
            // Resets to page zero and asks GetItems to clear the list before loading, with the
            // page loading indicator shown.
            PagingDetails.PageIndex = 0;
            return await GetItems(true);
        }
    }

    public class PagingDetails
    {
        public PagingDetails()
        {
            // Pages hold 20 items by default. PageIndex is zero-based, so index 2 is the third
            // page.
            PageSize = 20;
            PageIndex = 0;
            SearchQuery = string.Empty;
        }

        public int PageSize { get; set; }

        public bool IsLoadMoreVisible { get; set; }

        public int PageIndex { get; set; }

        public string SearchQuery { get; set; }

    }
}
