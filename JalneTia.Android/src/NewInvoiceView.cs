/*
 * Lets the user pick a customer for a new invoice from a searchable list. The user can also add a
 * customer from the toolbar, from a button that carries the search text, or from a "none exist"
 * panel. InitializeContent captures the list view and hooks SearchCompleted. When a search with
 * empty text returns no customers, the panel replaces the list and search is turned off. OnShow
 * attaches the search-text button handler and OnHide removes it, restoring the list. The row type
 * depends on the CISSubContractor system option.
 */
using Android.Text;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class NewInvoiceView : SearchableSelectItemView<CustomerEntity>
    {
        /// <summary>
        /// Captured in InitializeContent and used to swap the content between the list and the
        /// "none exist" panel.
        /// </summary>
        private ContentHolder _contentHolder;
        private TextWithButtonView _noneExistView;
        /// <summary>
        /// The holder's original content, kept so HideNoneExistView can put the list back.
        /// </summary>
        private View _listView;

        public NewInvoiceView(MainActivity mainActivity, NewInvoiceViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // Layout is suspended while the base buttons and the add button are set. The finally
            // block resumes layout even if setup throws.
            toolBar.SuspendLayout();

            try
            {
                base.InitializeToolBar(toolBar);
            // Passing null starts adding a customer with no prefilled text.
            var toolBarRightButton = new ToolBarButton(Context, SystemButtonType.Primary, AppStrings.CustomerSearchAddButton, () => ((NewInvoiceViewModel)ViewModel).AddNewCustomer(null));
            toolBar.RightView = toolBarRightButton;
            }
            finally
            {
                // reset suspend layout on the toolbar
                toolBar.ResumeLayout();
            }
        }

        #region View Life Cycle

        protected override void OnShow()
        {
            // The handler is attached on each show and detached in OnHide, so repeated show and
            // hide cycles keep a single subscription.
            ButtonWithSearchTextClick += OnButtonWithSearchTextClicked;

            //The first entry field should have focus.
            if (((NewInvoiceViewModel)ViewModel).AllowSelectCustomer)
            {
                RequestFocus();
            }
        }

        protected override void OnHide()
        {
            // Restores the list and re-enables search before the base hide runs.
            HideNoneExistView();
            ButtonWithSearchTextClick -= OnButtonWithSearchTextClicked;
            base.OnHide();
        }

        #endregion

        #region List Overrides

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            // Any value other than exactly true gives plain text rows. Only true gives the richer
            // customer rows.
            if (AppContext.Current.SystemOptions.CISSubContractor != true)
            {
                e.View = new ListTextView(Context);
            }
            else
            {
                e.View = new InvoiceCustomerListItemView(Context);
            }
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            // With no display member set, rows stay unbound in both modes.
            if (ViewModel.ItemDisplayMember == null)
            {
                return;
            }

            if (AppContext.Current.SystemOptions.CISSubContractor != true)
            {
                base.OnBindItemView(e);
            }
            else
            {
                // These pattern checks silently skip any row whose view or item is not of the
                // expected type.
                if (e.View is not InvoiceCustomerListItemView itemView)
                {
                    return;
                }

                if (e.Item is not CustomerEntity item)
                {
                    return;
                }

                // Old bindings are dropped before Bind, so a reused row shows only this customer.
                itemView.LegacyBindings.Clear();
                itemView.Bind(item);
            }
        }

        #endregion

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            // The base runs first so that ContentView exists before it is captured. If
            // contentHolder is null, _listView becomes null.
            base.InitializeContent(contentHolder);
            _contentHolder = contentHolder;
            _listView = _contentHolder?.ContentView;

            InitializeNoneExistView();
            InitializeButtonWithSearchText(AppStrings.CustomerSearchAddButtonWithText);

            ViewModel.SearchCompleted += OnSearchCompleted;
        }

        #region None Exist View

        private void InitializeNoneExistView()
        {
            // Built once per content setup and shown only when needed. Its tap starts adding a
            // customer with no text.
            _noneExistView = new TextWithButtonView(Context);
            _noneExistView.Text = AppStrings.CustomerSearchNoneExistTitle;

            _noneExistView.Subtext = AppStrings.CustomerSearchNoneExistSubtext;
            _noneExistView.ButtonText = AppStrings.CustomerSearchNoneExistAddButton;
            _noneExistView.Tap +=
                (s, e) =>
                {
                    ((NewInvoiceViewModel)ViewModel).AddNewCustomer(null);
                };
        }

        private void ShowNoneExistView()
        {
            _contentHolder.SetContentView(_noneExistView);
            // Search is disabled while the panel is shown, and HideNoneExistView turns it back on.
            ViewModel.IsSearchEnabled = false;
        }

        private void HideNoneExistView()
        {
            _contentHolder.SetContentView(_listView);
            ViewModel.IsSearchEnabled = true;
        }
        #endregion

        /// <summary>
        /// The typed search text becomes the starting text for the new customer.
        /// </summary>
        private void OnButtonWithSearchTextClicked(object sender, string e)
        {
            ((NewInvoiceViewModel)ViewModel).AddNewCustomer(e);
        }

        /// <summary>
        /// For example, results [] with text "" mean there are no customers at all, so the panel is
        /// shown. Results [] with text "smi" show the no-items hint over the list. Null or
        /// non-empty results change nothing.
        /// </summary>
        private void OnSearchCompleted(object? sender, string searchText)
        {
            if (ViewModel.Items == null || ViewModel.Items.Any())
            {
                return;
            }

            if (string.IsNullOrEmpty(searchText))
            {
                ShowNoneExistView();
                return;
            }

            ViewModel.IsNoItemsHintVisible = true;
        }
    }
}
