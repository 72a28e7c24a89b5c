using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace JalneTia
{
#if OLDER_COPY // CustomerMatchListView is built from CustomerMatchListView.cs; this file adds CustomerMatchNewCustomerView
    /// <summary>
    /// Customer match list view
    /// </summary>
    public class CustomerMatchListView : ToolBarSearchViewListView<CustomerMatchListViewModel>
    {
        #region Fields

        private RadioBar _radioBarFilter;
        private CustomerMatchNewCustomerView _newCustomerDetailsTableView;

        #endregion
		
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMatchListView" /> class.
        /// </summary>
        /// <param name="mainActivity">The main activity.</param>
        /// <param name="viewModel">The view model.</param>
        public CustomerMatchListView(MainActivity mainActivity,
                                                CustomerMatchListViewModel viewModel)
                    : base(mainActivity, viewModel)
        {
        }

        #endregion
		
        #region Overrides

        /// <summary>
        /// Initializes the sub views.
        /// </summary>
        /// <param name="contentHolder">The content holder.</param>
        protected override void InitializeContent(ContentHolder contentHolder)
        {
            base.InitializeContent(contentHolder);
			// Unsubscribed in Dispose; each data load resets which panel is visible.
			ViewModel.OnCustomerMatchDataLoaded += OnCustomerMatchDataLoaded;
            // The new customer form edits the view model's customer directly through its bindings.
            _newCustomerDetailsTableView = new CustomerMatchNewCustomerView(Context, ViewModel.Customer) { LayoutParameters = new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
			// The address lookup is delegated to the view model.
			_newCustomerDetailsTableView.SearchAsync = async (searchText) =>
			{
				return await ViewModel.SearchForAddressAsync(searchText);
			};
            _newCustomerDetailsTableView.Save += (sender, args) =>
            {
                ViewModel.SaveNewCustomer();
            };
		    // The form sits in the same layout as the search list; visibility decides which one
		    // shows.
		    SearchAndListLinearLayout.AddView(_newCustomerDetailsTableView);
            SetBackgroundColor(ColorHelper.Paper);
        }

        /// <summary>
        /// Initializes the tool bar.
        /// </summary>
        /// <param name="toolBar">Tool bar.</param>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            _radioBarFilter = new RadioBar(Context);
            _radioBarFilter.AddButton(AppStrings.UseExistingCustomer, null, CustomerMatchListFilter.ExistingCustomer);
            _radioBarFilter.AddButton(AppStrings.CreateNewCustomer, null, CustomerMatchListFilter.NewCustomer);
            _radioBarFilter.Touch += OnFilterChanged;
            _radioBarFilter.Bindings.Add(nameof(RadioBar.SelectedValue), ViewModel, nameof(ViewModel.Filter));

            toolBar.SuspendLayout();
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _radioBarFilter;
            // Called between suspend and resume, so the back button is laid out with the title
            // view.
            SetupBackNavigationButton();
            toolBar.ResumeLayout();
        }

        private void SetupBackNavigationButton()
        {
            List<ToolBarButton> LeftButtonList = new List<ToolBarButton>();
            ToolBarButton LeftNavigationButton;

            LeftNavigationButton = new ToolBarButton(Context, SystemButtonType.DarkBackButton, () =>
            {
                ViewModel.PopViewFromWorkspace();
            });
            LeftButtonList.Add(LeftNavigationButton);
            ToolBar.LeftViews = LeftButtonList;
        }

        /// <summary>
        /// Initializes the search tool bar.
        /// </summary>
        /// <param name="searchViewToolBar">Search view tool bar.</param>
        protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
        {
            searchViewToolBar.Hint = AppStrings.Search;
            searchViewToolBar.Search += async (s, e) =>
            {
                await ViewModel.SearchCustomers();
                e.Callback?.Invoke();
            };
            // Two-way binding, so search text set by the view model also appears in the search
            // bar.
            searchViewToolBar.Bindings.Add(nameof(SearchViewToolBar.Text), ViewModel, nameof(ViewModel.SearchText), BindingMode.TwoWay, null, null, true);
        }

        /// <summary>
        /// Initializes the list view.
        /// </summary>
        /// <param name="listView">List view.</param>
        protected override void InitializeListView(ListView listView)
        {
            listView.EnableClickThrottling = true;
            listView.NoItemsHint = string.Empty;
            listView.IsNoItemsHintVisible = true;
            listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PagingDetails.PageSize}";
            listView.Bindings.Add(nameof(ListView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(ViewModel.IsLoadMoreVisible));
            listView.RequestMoreItems += (s, e) =>
            {
                // The list's callback is invoked when the view model reports that the next page is
                // done.
                ViewModel.GetMoreItems(result => e.Callback());
            };
            listView.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(CustomerMatchListItemView);
            };
            listView.ItemClick += (s, e) =>
            {
                var customerMatch = (CustomerEntity)e.Item;
                ViewModel.SelectCustomer(customerMatch);
            };
            listView.ItemsSource = ViewModel.BaseEntities;
        }

        private void OnCustomerMatchDataLoaded(object sender, EventArgs e)
        {
            SetupScreenElementsVisibility();
        }

		/// <summary>
		/// Logs the chosen filter and switches the visible panel once a touch of the radio bar ends
		/// and its selection has been applied.
		/// </summary>
		private void OnFilterChanged(object sender, View.TouchEventArgs e)
		{
			if (e.Event?.Action != MotionEventActions.Up)
				return;
			_radioBarFilter.Post(() =>
			{
				ViewModel.SendScreenData($"{ViewModel.ScreenName} - {_radioBarFilter.SelectedValue}");
				SetupScreenElementsVisibility();
			});
		}

        /// <summary>
        /// Refreshes the list.
        /// </summary>
        protected override void RefreshList() => ViewModel.RefreshItems();

        /// <summary>
        /// Called when showing this view.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }

        /// <summary>
        /// Existing Customer shows the search bar and results; any other value shows only the new
        /// customer form.
        /// </summary>
        private void SetupScreenElementsVisibility()
        {
            if ((CustomerMatchListFilter)_radioBarFilter.SelectedValue == CustomerMatchListFilter.ExistingCustomer)
            {
                SwipeRefreshLayout.Visibility = ViewStates.Visible;
                SearchViewToolBar.Visibility = ViewStates.Visible;
                _newCustomerDetailsTableView.Visibility = ViewStates.Gone;
            }
            else
            {
                SwipeRefreshLayout.Visibility = ViewStates.Gone;
                SearchViewToolBar.Visibility = ViewStates.Gone;
                _newCustomerDetailsTableView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Unbinds this list view.
        /// </summary>
        protected override void OnUnbind()
        {
            _radioBarFilter.Unbind();
            base.OnUnbind();
        }

        /// <summary>
        /// Dispose of this instance.
        /// </summary>
        /// <param name="disposing">Indicates the instance is being disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are only detached when disposing from managed code.
            if (disposing)
            {
                ViewModel.OnCustomerMatchDataLoaded -= OnCustomerMatchDataLoaded;
                _radioBarFilter.Touch -= OnFilterChanged;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
#endif

    /// <summary>
    /// A form for creating a new customer: name, phone, email and a site address searched through
    /// SearchAsync.
    /// </summary>
    public sealed class CustomerMatchNewCustomerView : LinearLayout
    {
    #region Fields

        private View _mainView;

    #endregion

    #region Properties

    	public CustomerEntity Customer { get; set; }
    	public Func<string, Task<IEnumerable>> SearchAsync;

    #endregion

    #region Events

    	public event EventHandler Save;
    	
    #endregion

    #region Constructors

    	public CustomerMatchNewCustomerView(Context context, CustomerEntity customer) : base(context)
    	{
    		Customer = customer;
    		// The layout must be inflated before the details and save button are looked up in it.
    		SetupView();
    	}


    #endregion

    #region Methods

    	void SetupView()
        {
            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                                             ViewGroup.LayoutParams.MatchParent);
            SetupMainView();
    		SetupCustomerDetailsView();
            SetupSaveButton();
        }

        void SetupMainView()
    	{
            _mainView = LoadLayout(Resource.Layout.customer_match_add);
            AddView(_mainView);
    	}

    	void SetupCustomerDetailsView()
    	{
            // Nothing is added when the layout did not load.
            if (_mainView == null)
                return;

            var tableView = _mainView.FindViewById<TableView>(Resource.Id.customerAddTableView);
            tableView.Sections.Add(CreateCustomerDetailsSection());
    	}

        void SetupSaveButton()
        {
            if (_mainView == null)
                return;

            var saveButton = _mainView.FindViewById<Button>(Resource.Id.customerMatchCreateNewButton);
            saveButton.Text = AppStrings.CreateNewCustomer;
            saveButton.Click += (sender, args) =>
                                {
                                    // Save only raises the event; saving is left to the
                                    // subscriber.
                                    Save?.Invoke(sender, args);
                                };
        }

        TableViewSection CreateCustomerDetailsSection()
    	{
            var customerNameListItemView = new ListLabelledEditText(Context, AppStrings.Name);
    	    customerNameListItemView.Bindings.Add(nameof(ListLabelledEditText.Text), Customer, nameof(Customer.CustomerName));
    		var phoneListItemView = new ListLabelledEditText(Context, AppStrings.Phone);
    		phoneListItemView.InputType = global::Android.Text.InputTypes.ClassPhone;
    	    phoneListItemView.Bindings.Add(nameof(ListLabelledEditText.Text), Customer, nameof(Customer.PhoneNumber));
            var emailListItemView = new ListLabelledEditText(Context, AppStrings.EmailAddress);
    	    emailListItemView.Bindings.Add(nameof(ListLabelledEditText.Text), Customer, nameof(Customer.Email));
            var addressSearchablePickList = new AddressSearchablePickList(Context, AppStrings.SiteAddress)
            {
                DisplayPath = "FormattedAddress",
                SearchHint = AppStrings.FindAddress,
                IsTextEditable = true,
                IsMultiline = true,
                MaxLines = 6,
                Orientation = Orientation.Vertical,
                Gravity = GravityFlags.Left,
                NoItemsHint = AppStrings.AddressNotFound,
                IsNoItemsHintVisible = true,
                AutoUpdateRightItemAccessoryType = false,
    			UseAsync = true
            };
    		addressSearchablePickList.Bindings.Add(nameof(addressSearchablePickList.SelectedItem), Customer, nameof(Customer.PhysicalGeoAddress));
    		addressSearchablePickList.SearchAsync += async (searchText) =>
    		{
    			// When SearchAsync is not set, the null-conditional call gives null, and awaiting
    			// that null task throws.
    			return await this.SearchAsync?.Invoke(searchText);
    		};
    		
            return new TableViewSection(Context)
                       {
                           customerNameListItemView,
                           phoneListItemView,
                           emailListItemView,
                           addressSearchablePickList
                       };
        }

        View LoadLayout(int resource)
        {
            // Inflated with no parent; the caller adds the view itself.
            return ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(resource, null);
        }

    #endregion
    }
}
