using System;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using JalneTia;

namespace JalneTia
{
    /// <summary>
    /// Provides information and actions for displaying the list of estimates.
    /// </summary>
    public class EstimateListViewModel : BaseMenuViewModel
    {
        #region Fields

        /// <summary>
        /// Settings are loaded once per instance; the filter stored there survives restarts only
        /// when GetEstimatesAsync saves it.
        /// </summary>
        EstimateListViewModelSettings _settings = UserSettingsHelper.LoadSettings<EstimateListViewModelSettings>();
        readonly IFeatureAccessService _featureAccessService;

        #endregion
        #region Constructor

        [Obsolete]
        public EstimateListViewModel(IWorkspace workspace = null)
            : base(workspace)
        {
            // This constructor resolves the feature access service itself, since it has no
            // injected one.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        public EstimateListViewModel(
            IFeatureAccessService featureAccessService,
            IFeatureFlagService featureFlagService,
            IPageNavigationService pageNavigationService
        )
            : base(pageNavigationService)
        {
            _featureAccessService = featureAccessService;
        }

        #endregion
        #region Properties

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Quotes;

        public EstimateListFilter Filter
        {
            get
            {
                return _settings.Filter;
            }
            set
            {
                // Setting the same filter again raises no change notification and does not save
                // the settings.
                if (_settings.Filter == value) return;
                _settings.Filter = value;
                RaisePropertyChanged("Filter");
            }
        }

        /// <summary>
        /// Sets the filter without raising Filter changed and without saving, so bindings keep
        /// showing the old value until something else notifies.
        /// </summary>
        public void SetInitialFilter(EstimateListFilter filter)
        {
            _settings.Filter = filter;
        }

        object _selectedEstimateId;
        /// <summary>
        /// Gets or sets the primary key of the selected estimate.
        /// </summary>
        public object SelectedEstimateId
        {
            get
            {
                return _selectedEstimateId;
            }
            set
            {
                this.SetProperty(ref _selectedEstimateId, value);
            }
        }

        string _searchText;
        /// <summary>
        /// Gets or sets the estimate search keyword.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                this.SetProperty(ref _searchText, value);
            }
        }

        /// <summary>
        /// Gets the number of estimates per page.
        /// </summary>
        public int PageSize { get { return 20; } }

        FastObservableCollection<EstimateEntity> _estimates = new FastObservableCollection<EstimateEntity>();
        /// <summary>
        /// Gets the collection of estimates that is displayed.
        /// </summary>
        public FastObservableCollection<EstimateEntity> Estimates
        {
            get
            {
                return _estimates;
            }
        }

        bool _isLoadMoreVisible;
        /// <summary>
        /// Gets a flag indicating if there are more estimates which the user can fetch.
        /// </summary>
        public bool IsLoadMoreVisible
        {
            get
            {
                return _isLoadMoreVisible;
            }
            private set
            {
                SetProperty(ref _isLoadMoreVisible, value);
            }
        }

        /// <summary>
        /// Localized "Show next estimates" text which the user can use to load more estimates.
        /// </summary>
        public string LoadMoreText
        {
            get
            {
                return string.Format(AppStrings.ShowNextEstimates, PageSize);
            }
        }

        /// <summary>
        /// Gets the link to online help.
        /// </summary>
        public string EstimateHelpLink => SupportHelper.PageLinks.EstimateList;

        #endregion

        #region Public Methods

        /// <summary>
        /// Zero-based index of the last page fetched; it is reset by RefreshEstimates and advanced
        /// by GetMoreEstimates.
        /// </summary>
        int _pageIndex = 0;

        /// <summary>
        /// Opens the estimate detail using the cached data of this instance.
        /// </summary>
        /// <param name="estimate">Entity of the estimate to be edited.</param>
        public virtual void EditEstimate(EstimateEntity estimate)
        {
            // Listeners are told before the detail view model is built, so they run ahead of the
            // navigation.
            Navigating?.Invoke();

            // The detail view model gets the list's own collection, so its edits act on the cached
            // estimates shown here.
            var editVM = new EstimateDetailViewModel(Workspace, _estimates);
            editVM.Edit(estimate);
        }

        /// <summary>
        /// Opens the estimate detail to add a new estimate, using the cached data of this instance.
        /// </summary>
        public virtual async void AddNewEstimate()
        {
            //check if user can create an estimate
            if (AlertIfCurrentCompanySubscriptionOverdue(null))
            {
                // The null argument is passed to the overdue check as it stands, and nothing is
                // opened when it reports an overdue subscription.
                return;
            }

            var addVM = new EstimateDetailViewModel(Workspace, _estimates);
            await addVM.AddNew();
        }

        /// <summary>
        /// Checks if user can switch to a different estimate.
        /// </summary>
        public virtual bool CanChangeSelectedEstimate()
        {
            return true;
        }

        /// <summary>
        /// This method should be called when initializing the view of this viewmodel. Fetches estimates with the 
        /// current filter and search criteria.
        /// </summary>
        public async Task GetEstimatesAsync(EstimateListFilter filter)
        {
            // The filter is saved before fetching, so it persists even if the request then fails.
            _settings.Filter = filter;
            UserSettingsHelper.SaveSettings(_settings);
            RaisePropertyChanged("Filter");
            await RefreshEstimates();
        }

        /// <summary>
        /// Fetches the next portion of estimates. These estimates are appended to the estimate list. The estimates fetched
        /// with <see cref="RefreshEstimates"/> method stay as they are.
        /// </summary>
        /// <returns>Retuns if the request completed or not.</returns>
        public async Task<bool> GetMoreEstimates()
        {
            // The index is advanced before the request and rolled back on failure, so a failed
            // page is requested again on the next try.
            _pageIndex++;
            // The list is appended to, not cleared, and the page-wide loading indicator is not
            // shown.
            var completed = await GetEstimates(false, false);
            if (!completed)
            {
                _pageIndex--;
            }
            return completed;
        }

        /// <summary>
        /// Fetches the first portion of estimates. This method resets the existing estimate list.
        /// </summary>
        /// <returns>Retuns if the request completed or not.</returns>
        public async Task<bool> RefreshEstimates()
        {
            _pageIndex = 0;
            return await GetEstimates(true);
        }

        protected virtual async Task<bool> GetEstimates(bool clear, bool showPageLoading = true)
        {
            if (showPageLoading)
            {
                IsLoading = true;
            }

            // A null result means the request failed; the list and the load-more flag are then
            // left unchanged.
            var estimateListData = await EstimateRequests.GetEstimateListData(_settings.Filter, _searchText, _pageIndex);

            if (estimateListData != null)
            {
                LoadEstimates(estimateListData, clear);
            }

            if (showPageLoading)
            {
                IsLoading = false;
            }

            // Analytics are ended whether or not the request succeeded.
            EndLoadingAnalytics();
            return estimateListData != null;
        }


        private void LoadEstimates(EstimateListData estimateListData, bool clear)
        {
            // Attach the entities to the session
            estimateListData.AttachToDomainContext(MellatraDomainContext.Default);

            // Add entities to the estimate collection
            if (clear)
            {
                // A refresh replaces the whole collection in one call instead of clearing and
                // adding item by item; a new estimate open over the list stays in it, as this
                // refresh may have been sent before it was added.
                Estimates.Fill(Estimates.Where(e => e.EntityState == EntityState.Added).Concat(estimateListData.AttachedEstimates));
            }
            else
            {
                foreach (var e in estimateListData.AttachedEstimates)
                {
                    Estimates.Add(e);
                }
            }

            // Determine how many pages available estimates would fill
            var totalPageCount = (int)Math.Ceiling((decimal)estimateListData.TotalEstimates / (decimal)PageSize);

            // Load more stays visible until the last page index has been reached; with 0 estimates
            // the page count is 0 and it stays hidden.
            IsLoadMoreVisible = _pageIndex < totalPageCount - 1;
        }

        #endregion
        /// <summary>
        /// Displays options on page using Action.
        /// </summary>
        public void ShowOptions()
        {
            var actionItems = new ActionSheetItems(Workspace);

            // Template actions are offered only when the feature is available; help is always
            // added.
            if (_featureAccessService.IsTemplatesAvailable())
            {
                //populate Action options with Create and Manage templates
                actionItems.Add(AppStrings.CreateNewTemplate,
                    this.CreateNewEstimateTemplate, ActionSheetButtonType.Other);

                actionItems.Add(AppStrings.ViewAndManageTemplates,
                    this.ManageEstimateTemplates, ActionSheetButtonType.Other);
            }

            actionItems.AddHelp(ScreenName);
            actionItems.PresentActionSheet();
        }

        /// <summary>
        /// Creates a new estimate template, differs per job type.
        /// </summary>
        protected virtual void CreateNewEstimateTemplate()
        {
            var newVM = new NewItemTemplateViewModel<EstimateTemplateEntity, EstimateEntity>(this.Workspace);
            newVM.AddNewTemplate();

            SendAnalyticsEvent(new AnalyticsEvent
            {
                Category = "QuoteList",
                Label = "CreateNewTemplate",
                Action = "Click"
            });
        }

        /// <summary>
        /// Opens the list of estimate templates, differs per job type.
        /// </summary>
        protected virtual async void ManageEstimateTemplates()
        {
            var listVM = new EstimateTemplateListViewModel(this.Workspace);
            listVM.PresentModalView(TransitionAnimation.Slide);
            // The modal view is shown before the data loads, so it opens empty and fills in
            // afterwards.
            await listVM.LoadData();

            SendAnalyticsEvent(new AnalyticsEvent
            {
                Category = "QuoteList",
                Label = "ViewManageTemplates",
                Action = "Click"
            });
        }

        protected override async void OnLoadDefaultData()
        {
            await RefreshEstimates();
        }

        public async Task LoadDefaultDataAndAddNewEstimate()
        {
            // A new estimate is started only after the list has loaded successfully.
            if (!await RefreshEstimates())
            {
                return;
            }
            // The result is not awaited, so this task completes before the new estimate view
            // opens.
            AddNewEstimate();
        }

        protected override string GetScreenName()
        {
            var name = base.GetScreenName();
            // The active filter is added so that each filtered view reports its own screen name.
            return name + " - " + Filter.ToString();
        }
    }

    public class EstimateListViewModelSettings
    {
        public EstimateListFilter Filter { get; set; }

        public EstimateListViewModelSettings()
        {
            // Draft is the filter used when no settings have been saved.
            Filter = EstimateListFilter.Draft;
        }
    }
}
