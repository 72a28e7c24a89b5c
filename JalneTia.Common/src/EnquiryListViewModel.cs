/*
 * Shows pages of enquiries for the current filter and search, and keeps the To do and Done tab
 * captions and the new enquiry badge set from the counts the server returns. Opening an enquiry or
 * adding one hands this list's collection to the detail screens. The list reloads whenever a
 * RefreshListMessage arrives or a new enquiry is saved. The subscription made in the constructor
 * is removed again in OnDispose.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Utilities;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Domain.Resources;

namespace JalneTia
{

    public class EnquiryListViewModel : ListBaseViewModel<EnquiryEntity, EnquiryListFilter>
    {

        #region Event Handlers

        public event EventHandler OnEnquiryDataLoaded;

        #endregion

        #region Constructors

        /// <summary>
        /// Field initializers run before the base constructor, so _messagingService is already
        /// resolved when the body subscribes.
        /// </summary>
        public EnquiryListViewModel(IWorkspace workspace)
            : base(workspace, GetListSettings())
        {
            // An enquiry screen asks the lists to refresh as it closes, so the list and its counts
            // follow the state changes made there.
            _messagingService.Subscribe<RefreshListMessage>(this, async _ => await RefreshItems());
        }

        #endregion

        #region Properties
        
        public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

        /// <summary>
        /// Until the first load sets a count, the plain caption text is used.
        /// </summary>
        public string ToDoCaption => _toDoCaption ?? AppStrings.ToDo;

        public string DoneCaption => _doneCaption ?? AppStrings.Done;

        /// <summary>
        /// Names the page size, which is the number of enquiries the next page can add.
        /// </summary>
        public string LoadMoreText => string.Format(AppStrings.ShowNextEnquiries, PagingDetails.PageSize);

        public string EnquiryHelpLink => SupportHelper.PageLinks.EnquiryList;

        private readonly EnquiryRequests _enquiryRequests = new EnquiryRequests();

        private readonly IMessagingService _messagingService = AppContext.GetService<IMessagingService>();

        /// <summary>
        /// We hold the totalToDoCaption values here until Show() is called and the tab bar is shown. Due to performance issues the base tab is loaded in the background
        /// before the tab bar is shown. This means that caption is not updated in time (raisePropertyChanged blows up silently). Think 2 phase construction!
        /// </summary>
        private string _toDoCaption;
        private string _doneCaption;

        #endregion


        public void SetInitialFilter(EnquiryListFilter filter)
        {
            // Writes the filter straight into the settings, replacing the To do default that
            // GetListSettings applies.
            Settings.Filter = filter;
        }

        /// <summary>
        /// The saved settings are loaded, but the filter is always reset to To do, so a filter
        /// saved earlier never carries over.
        /// </summary>
        private static IListSettings<EnquiryListFilter> GetListSettings()
        {
            var settings = UserSettingsHelper.LoadSettings<EnquiryListViewModelSettings>();

            //default to todo view
            settings.Filter = EnquiryListFilter.ToDo;

            return settings;
        }

        public async Task EditEnquiryAsync(EnquiryEntity enquiry)
        {
            // The detail screen receives this list's collection, which lets its cancel remove a
            // new enquiry from it.
            var enquiryDetailViewModel = new EnquiryDetailViewModel(Workspace, BaseEntities, null);
            await enquiryDetailViewModel.EditAsync(enquiry);
        }

        public async Task AddNewEnquiryAsync()
        {
            if (!await CheckAccountNotOverdueAsync())
            {
                return;
            }

            var newEnquiryViewModel = new NewEnquiryViewModel(Workspace, BaseEntities, null);
            // The saved enquiry is counted under To do.
            newEnquiryViewModel.Saved += async (s, e) => await RefreshItems();
            await newEnquiryViewModel.AddNewAsync();
        }


        /// <summary>
        /// The request sends the filter as its integer value, together with the search text, page
        /// size and page index, and the method returns whether any data came back.
        /// </summary>
        protected override async Task<bool> GetItems(bool clear, bool showPageLoading = true)
        {
            //load data
            if (showPageLoading)
            {
                IsLoading = true;
            }

            var enquiryListApiQueryParams = new EnquiryListApiQueryParams
            {
                EnquiryListFilter = (int)Settings.Filter,
                SearchQuery = PagingDetails.SearchQuery,
                PageSize = PagingDetails.PageSize,
                PageIndex = PagingDetails.PageIndex
            };

            var enquiriesData = await _enquiryRequests.GetEnquiriesListAsync(enquiryListApiQueryParams);
            if (enquiriesData != null)
            {
                LoadEnquiries(enquiriesData, clear);
            }
            if (showPageLoading)
            {
                IsLoading = false;
            }

            OnEnquiryDataLoaded?.Invoke(this, EventArgs.Empty);

            EndLoadingAnalytics();

            return enquiriesData != null;
        }

        private void LoadEnquiries(EnquiryListData enquiryListData, bool clear)
        {
            // The page is attached to the default domain context before its AttachedEnquiries are
            // used. The captions are updated on every load, whether the list is replaced or
            // appended to.
            enquiryListData.AttachToDomainContext(MellatraDomainContext.Default);

            //Set captions
            SetToDoCaption(enquiryListData.TotalToDoEnquiries);
            SetDoneCaption(enquiryListData.TotalDoneEnquiries);

            if (clear)
            {
                BaseEntities.Fill(enquiryListData.AttachedEnquiries);
            }
            else
            {
                foreach (var enquiry in enquiryListData.AttachedEnquiries)
                {
                    BaseEntities.Add(enquiry);
                }
            }

            //show options to load more
            int numberOfPages = (int)Math.Ceiling((decimal)enquiryListData.TotalEnquiries / PagingDetails.PageSize);
            IsLoadMoreVisible = PagingDetails.PageIndex < numberOfPages - 1;
        }

        private void SetDoneCaption(int totalDoneEnquiries)
        {
            _doneCaption = AppStrings.Done + $" ({totalDoneEnquiries})";
            RaisePropertyChanged(nameof(DoneCaption));
        }

        private void SetToDoCaption(int totalToDoEnquiries)
        {
            _toDoCaption = AppStrings.ToDo + $" ({totalToDoEnquiries})";
            RaisePropertyChanged(nameof(ToDoCaption));

            // The server count overwrites the badge number, replacing any increments or decrements
            // EnquiryNavBadgeManager made since the last load.
            ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber = totalToDoEnquiries;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Unsubscribing stops refresh messages from reaching this list after it is disposed.
            _messagingService.Unsubscribe<RefreshListMessage>(this);
        }

        protected override string GetScreenName()
        {
            var screeName = base.GetScreenName();
            // Appends the current filter so that each tab is reported under its own screen name.
            return $"{screeName} - {Filter}";
        }


    }

}
