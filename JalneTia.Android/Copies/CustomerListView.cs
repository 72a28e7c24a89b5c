/*
 * Shows a customer list with a filter between active and archived customers, a search bar, paged
 * loading and a floating add button, all tied to CustomerListViewModel through bindings and
 * events. The Initialize overrides wire the toolbar, search bar, list and button, while OnShow,
 * OnHide and OnUnbind attach and detach handlers. When feature EMT_131 is enabled, the search text
 * drives an extra add button that carries that text. Under the same feature, an empty-state panel
 * replaces the list when there are no customers to show. That panel is built once on first show
 * and re-evaluated each time the view model raises CustomersLoaded.
 */
using Android.Views;
using System;
using System.Linq;

using JalneTia.Helpers;

namespace JalneTia
{
    /// <summary>
    /// Customer list view
    /// </summary>
    public class CustomerListView : ToolBarSearchViewListView<CustomerListViewModel>
    {
        #region Fields

        /// <summary>
        /// Kept so the Touch handler can read its selection and OnUnbind can unbind it.
        /// </summary>
        private RadioBar _radioBarFilter;
        /// <summary>
        /// Built lazily in OnShow only when EMT_131 is enabled and stays null otherwise, so
        /// ToggleNoneExistView must run only under that feature.
        /// </summary>
        private TextWithButtonView _noneExistView;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether to use floating action button.
        /// </summary>
        protected override bool UseFloatingActionButton => true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerListView"/> class.
        /// </summary>
        /// <param name="mainActivity">Main view.</param>
        /// <param name="viewModel">View model.</param>
        public CustomerListView(MainActivity mainActivity, CustomerListViewModel viewModel)
        : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

		/// <summary>
		/// Refreshes the list.
		/// </summary>
		protected override async void RefreshList()
        {
            // The base class gets no task to await, so the reload finishes after this method has
            // returned.
            await ViewModel.RefreshCustomers();
        }

        /// <summary>
        /// Initializes the tool bar.
        /// </summary>
        /// <param name="toolBar">Tool bar.</param>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            _radioBarFilter = new RadioBar(Context);
            _radioBarFilter.AddButton(AppStrings.AllActive, null, CustomerListFilter.AllActive);
            _radioBarFilter.AddButton(AppStrings.Archived, null, CustomerListFilter.Archived);
            // The chosen CustomerListFilter value lands in ViewModel.Filter, which
            // ToggleNoneExistView also reads.
            _radioBarFilter.Bindings.Add(nameof(RadioBar.SelectedValue), ViewModel, nameof(ViewModel.Filter));
            _radioBarFilter.Touch += (s, e) =>
            {
                // Each touch sends the screen name followed by " - " and the radio bar's current
                // SelectedValue.
                ViewModel.SendScreenData($"{ViewModel.ScreenName} - {_radioBarFilter.SelectedValue}");
            };

            toolBar.SuspendLayout();
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _radioBarFilter;
            toolBar.ResumeLayout();
        }

        /// <summary>
        /// Initializes the search tool bar.
        /// </summary>
        /// <param name="searchViewToolBar">Search tool bar.</param>
        protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
        {
            searchViewToolBar.Hint = AppStrings.SearchCustomers;
            searchViewToolBar.Search += async (s, e) =>
            {
                await ViewModel.RefreshCustomers();
                // The callback is signalled only after the refresh has completed.
                e.Callback();
            };
            searchViewToolBar.Bindings.Add(nameof(SearchViewToolBar.Text), ViewModel, nameof(ViewModel.SearchText));

            // Only under EMT_131 does a change in the search text update the add-with-text button,
            // through OnSearchBarPropertyChanged.
            FeatureToggleHelper.IfFeatureEnabled(Feature.EMT_131, () =>
            {
                searchViewToolBar.PropertyChanged += OnSearchBarPropertyChanged;
            });
        }

		/// <summary>
		/// Initializes the list view.
		/// </summary>
		/// <param name="listView">List view.</param>
        protected override void InitializeListView(ListView listView)
        {
            listView.EnableClickThrottling = true;
            listView.NoItemsHint = AppStrings.NoCustomers;
            listView.IsNoItemsHintVisible = true;
            // The caption joins the ShowNext text and the page size; for example, a PageSize of 20
            // gives the ShowNext text followed by " 20".
            listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            listView.Bindings.Add(nameof(ListView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(ViewModel.IsLoadMoreVisible));
            listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetMoreCustomers();
                // Runs only after the next page has been fetched, so the list learns the request
                // is finished.
                e.Callback();
            };
            listView.GetItemViewType += (s, e) =>
            {
                // Every row uses the same item view type.
                e.ViewType = typeof(CustomerListItemView);
            };
            listView.ItemClick += (s, e) =>
            {
                // Items must be CustomerEntity; any other item type throws InvalidCastException
                // here.
                var customer = (CustomerEntity)e.Item;
                ViewModel.EditCustomer(customer);
            };
            listView.ItemsSource = ViewModel.Customers;

            FeatureToggleHelper.IfFeatureEnabled(Feature.EMT_131, () =>
            {
                // The add button comes before the items, and its visibility and caption follow the
                // view-model properties that OnSearchBarPropertyChanged sets.
                listView.IsAddButtonFirst = true;
                listView.AddButtonClick += OnButtonWithSearchTextClicked;
                listView.Bindings.Add(nameof(ListView.IsAddButtonVisible), ViewModel, nameof(ViewModel.IsButtonWithSearchTextVisible));
                listView.Bindings.Add(nameof(ListView.AddButtonText), ViewModel, nameof(ViewModel.ButtonWithSearchTextCaption));
            });
        }

        /// <summary>
        /// Initializes the floating action button.
        /// </summary>
        protected override void InitializeFab()
        {
            base.InitializeFab();
            FloatingActionButton.Click += FloatingActionButtonClicked;
        }

        /// <summary>
        /// Unbinds this list view.
        /// </summary>
        protected override void OnUnbind()
        {
            // Detached under the same feature check as the subscription in InitializeListView,
            // which keeps the pair balanced.
            FeatureToggleHelper.IfFeatureEnabled(Feature.EMT_131, () =>
            {
                ListView.AddButtonClick -= OnButtonWithSearchTextClicked;
            });

            FloatingActionButton.Click -= FloatingActionButtonClicked;
            _radioBarFilter.Unbind();
            base.OnUnbind();
        }

        #endregion

        #region Events

        private async void FloatingActionButtonClicked(object sender, EventArgs e)
        {
            await ViewModel.AddNewCustomer();
        }

        /// <summary>
        /// Called when showing this view.
        /// </summary>
        protected override void OnShow()
        {
            FeatureToggleHelper.IfFeatureEnabled(Feature.EMT_131, () =>
            {
                InitializeNoneExistView();
                // On first show the panel is added to the layout. On later shows it is already
                // attached, so only its visibility is recomputed.
                if (_noneExistView.Parent == null)
                {
                    (SearchAndListLinearLayout as ViewGroup)?.AddView(_noneExistView);
                }
                else
                {
                    ToggleNoneExistView();
                }

                // Paired with the removal in OnHide, so the handler is attached only while the
                // view is shown.
                ViewModel.CustomersLoaded += ToggleNoneExistView;
            });

            ViewModel.SendScreenData();
            base.OnShow();
        }

        /// <summary>
        /// Called when hiding this view.
        /// </summary>
        protected override void OnHide()
        {
            FeatureToggleHelper.IfFeatureEnabled(Feature.EMT_131, () =>
            {
                ViewModel.CustomersLoaded -= ToggleNoneExistView;
            });

            base.OnHide();
        }

        private async void OnButtonWithSearchTextClicked(object sender, EventArgs e)
        {
            // Starts a new customer using the current search text.
            await ViewModel.AddNewCustomer(SearchViewToolBar.Text);
        }

        private void OnSearchBarPropertyChanged(object s, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to Text matter; every other property change on the search bar is
            // ignored.
            if (e.PropertyName != nameof(SearchViewToolBar.Text))
            {
                return;
            }

            // For example, typing "Smith" shows the button with CustomerSearchAddButtonWithText
            // formatted around "Smith". Clearing the text, or leaving only spaces, hides the
            // button and empties its caption.
            if (!string.IsNullOrWhiteSpace(SearchViewToolBar.Text))
            {
                ViewModel.IsButtonWithSearchTextVisible = true;
                ViewModel.ButtonWithSearchTextCaption = string.Format(AppStrings.CustomerSearchAddButtonWithText, SearchViewToolBar.Text);
            }
            else
            {
                ViewModel.IsButtonWithSearchTextVisible = false;
                ViewModel.ButtonWithSearchTextCaption = string.Empty;
            }
        }

        private void InitializeNoneExistView()
        {
            // Built only once, so later calls from OnShow reuse the same panel and its Tap
            // handler.
            if (_noneExistView != null)
            {
                return;
            }

            // A height of 0 with a weight of 1 lets the panel fill the remaining space of the
            // linear layout. It starts Gone until ToggleNoneExistView decides whether to show it.
            _noneExistView = new TextWithButtonView(Context)
            {
                LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(
                LayoutParams.MatchParent, 0, 1),
                Text = AppStrings.CustomerSearchNoneExistTitle,
                Subtext = AppStrings.CustomerSearchNoneExistSubtext,
                ButtonText = AppStrings.CustomerSearchNoneExistAddButton,
                Visibility = ViewStates.Gone
            };
            _noneExistView.Tap += async (s, e) =>
            {
                await ViewModel.AddNewCustomer();
            };
        }

        private void ToggleNoneExistView()
        {
            // The panel shows only when there are no customers, the search text is null or empty,
            // and the filter is AllActive. An empty Archived list, or a search with no matches,
            // still shows the list. A search of only spaces counts as text here. The search field
            // is disabled while the panel is visible.
            if (!ViewModel.Customers.Any() && string.IsNullOrEmpty(SearchViewToolBar.Text) && ViewModel.Filter == CustomerListFilter.AllActive)
            {
                SwipeRefreshLayout.Visibility = ViewStates.Gone;
                _noneExistView.Visibility = ViewStates.Visible;
                SearchViewToolBar.SearchFieldEnabled = false;

                return;
            }

            SwipeRefreshLayout.Visibility = ViewStates.Visible;
            _noneExistView.Visibility = ViewStates.Gone;
            SearchViewToolBar.SearchFieldEnabled = true;
        }
        #endregion
    }
}
