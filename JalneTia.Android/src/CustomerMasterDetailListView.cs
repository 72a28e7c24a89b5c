namespace JalneTia
{
    /// <summary>
    /// Customer master detail list view
    /// </summary>
    public class CustomerMasterDetailListView : CustomerListView
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether to move fab to left.
        /// </summary>
        protected override bool FabMoveToLeft => true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMasterDetailListView"/> class.
        /// </summary>
        /// <param name="mainActivity">Main activity.</param>
        /// <param name="viewModel">View model.</param>
        public CustomerMasterDetailListView(MainActivity mainActivity, CustomerMasterDetailListViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Initializes the list view.
        /// </summary>
        /// <param name="listView">List view</param>
        protected override void InitializeListView(ListView listView)
        {
            // Runs the base setup first, so these handlers add to the customer list behaviour
            // instead of replacing it.
            base.InitializeListView(listView);

            listView.HighlightCurrentItem = true;
            listView.SelectedItemChanging += (s, e) =>
            {
                // Cancels a selection change when the view model refuses it, so the current
                // customer stays selected.
                e.Cancel = !ViewModel.CanChangeSelectedCustomer();
            };
            listView.BindItemView += (s, e) =>
            {
                var customerListItemView = (CustomerListItemView)e.View;
                // The arrow is hidden on every bound row because the detail pane shows the
                // selection beside the list.
                customerListItemView.RightItemAccessoryType = ListItemAccessoryType.Gone;
            };
            // The highlighted row follows the view model's selected customer.
            listView.Bindings.Add(nameof(ListView.CurrentItem), ViewModel, nameof(ViewModel.SelectedCustomer));
        }

        #endregion
    }
}
