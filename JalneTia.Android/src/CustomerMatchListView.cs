/*
 * A screen where the user either picks an existing customer from a searchable, paged list or
 * enters a new customer. A radio bar in the toolbar, bound to the view model's Filter, chooses the
 * mode. SetupScreenElementsVisibility then shows either the list and search bar or the
 * new-customer form. That method runs after each filter touch ends and whenever the view model
 * reports that match data has loaded. List paging, searching and selection are all passed on to
 * the view model.
 */
using System;
using Android.Views;
using Android.Widget;
using FrameLayout = Android.Widget.FrameLayout;

namespace JalneTia
{
    public class CustomerMatchListView : ToolBarSearchViewListView<CustomerMatchListViewModel>
    {
        private RadioBar _radioBarFilter;
        private CustomerMatchNewCustomerView _newCustomerDetailsTableView;
        public CustomerMatchListView(MainActivity mainActivity, CustomerMatchListViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        /// <summary>
        /// Adds the new-customer form below the list inside the shared layout and subscribes to
        /// data-loaded notifications. Dispose removes that subscription.
        /// </summary>
        protected override void InitializeContent(ContentHolder contentHolder)
        {
            base.InitializeContent(contentHolder);

            ViewModel.OnCustomerMatchDataLoaded += OnCustomerMatchDataLoaded;

            // The form is created with the view model's Customer and fills its parent in both
            // directions. Its visibility is switched later rather than adding and removing the
            // view.
            _newCustomerDetailsTableView = new CustomerMatchNewCustomerView(Context, ViewModel.Customer)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            // Address lookups typed into the form are answered by the view model's address search.
            _newCustomerDetailsTableView.SearchAsync = async searchText => await ViewModel.SearchForAddressAsync(searchText);

            _newCustomerDetailsTableView.Save += (sender, args) => ViewModel.SaveNewCustomer();
            SearchAndListLinearLayout.AddView(_newCustomerDetailsTableView);

            SetBackgroundColor(ColorHelper.Paper);
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            _radioBarFilter = new RadioBar(Context);
            // Each button carries a CustomerMatchListFilter value. The handlers cast SelectedValue
            // back to that enum.
            _radioBarFilter.AddButton(AppStrings.UseExistingCustomer, null, CustomerMatchListFilter.UsingExistingCustomer);
            _radioBarFilter.AddButton(AppStrings.CreateNewCustomer, null, CustomerMatchListFilter.CreateNewCustomer);
            _radioBarFilter.Touch += OnFilterChanged;
            _radioBarFilter.LegacyBindings.Add("SelectedValue", ViewModel, "Filter");

            // Layout is suspended while the title view and back button are set, so the toolbar
            // lays out once after both changes.
            toolBar.SuspendLayout();
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _radioBarFilter;

            SetupBackNavigationButton();
            toolBar.ResumeLayout();
        }

        private void SetupBackNavigationButton()
        {
            // LeftViews is replaced with a list holding only the back button, which pops this
            // view.
            var leftViews = new System.Collections.Generic.List<ToolBarButton>();

            ToolBarButton backButton = new ToolBarButton(Context, SystemButtonType.DarkBackButton, () => ViewModel.PopViewFromWorkspace());
            leftViews.Add(backButton);
            
            ToolBar.LeftViews = leftViews;
        }

        protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
        {
            searchViewToolBar.Hint = AppStrings.Search;

            // The callback is invoked with a null check once the customer search has finished, so
            // callers that pass no callback are allowed.
            searchViewToolBar.Search += async (s, e) =>
            {
                await ViewModel.SearchCustomers();
                e.Callback?.Invoke();
            };

            searchViewToolBar.LegacyBindings.Add("Text", ViewModel, "SearchText");
        }

        protected override void InitializeListView(ListView listView)
        {
            listView.EnableClickThrottling = true;
            listView.NoItemsHint = string.Empty;
            listView.IsNoItemsHintVisible = true;
            // The button text is ShowNext followed by the page size. With a page size of 20, the
            // text ends in " 20".
            listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PagingDetails.PageSize}";
            listView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible");

            // Loads the next page, then calls the callback so the list can finish its load-more
            // state. This callback has no null check.
            listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetMoreItemsAsync();
                e.Callback();
            };

            // Every row uses CustomerMatchListItemView, so items must be CustomerEntity instances,
            // as the click handler's cast also requires.
            listView.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(CustomerMatchListItemView);
            };

            listView.ItemClick += (s, e) =>
            {
                var customer = (CustomerEntity)e.Item;
                ViewModel.SelectCustomer(customer);
            };

            // The list shows the view model's BaseEntities collection directly.
            listView.ItemsSource = ViewModel.BaseEntities;
        }

        private void OnCustomerMatchDataLoaded(object sender, EventArgs e)
        {
            SetupScreenElementsVisibility();
        }

        private void OnFilterChanged(object sender, TouchEventArgs e)
        {
            // Runs once a touch ends, after the bar has applied its selection.
            if (e.Event?.Action != MotionEventActions.Up)
            {
                return;
            }

            // Post queues the work on the bar's message queue, so SelectedValue is read after the
            // current touch has been processed. The screen name sent is ScreenName, " - " and the
            // enum name, for example "… - CreateNewCustomer".
            _radioBarFilter.Post(() =>
            {
                ViewModel.SendScreenData(ViewModel.ScreenName + " - " + ((CustomerMatchListFilter)_radioBarFilter.SelectedValue));
                SetupScreenElementsVisibility();
            });
        }

        /// <summary>
        /// Pull-to-refresh is delegated to the view model. This override is async void, so the
        /// caller does not wait for it.
        /// </summary>
        protected override async void RefreshList()
        {
            await ViewModel.RefreshItems();
        }

        private void SetupScreenElementsVisibility()
        {
            // Existing-customer mode shows the refreshable list and search bar and removes the
            // form from layout. Every other filter value does the reverse.
            if ((CustomerMatchListFilter)_radioBarFilter.SelectedValue == CustomerMatchListFilter.UsingExistingCustomer)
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
        /// Unbinds the radio bar before the base unbind, so its binding to Filter is released.
        /// </summary>
        protected override void OnUnbind()
        {
            _radioBarFilter.Unbind();
            base.OnUnbind();
        }

        /// <summary>
        /// Removes the data-loaded and touch handlers only on explicit disposal, then lets the base
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel.OnCustomerMatchDataLoaded -= OnCustomerMatchDataLoaded;
                _radioBarFilter.Touch -= OnFilterChanged;
            }

            base.Dispose(disposing);
        }
    }
}
