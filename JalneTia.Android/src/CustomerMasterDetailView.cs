namespace JalneTia
{
    /// <summary>
    /// Customer master detail view
    /// </summary>
    public class CustomerMasterDetailView : MasterDetailView<CustomerMasterDetailViewModel>, IMasterDetailWorkspaceContainer
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMasterDetailView"/> class.
        /// </summary>
        /// <param name="mainActivity">Main activity</param>
        /// <param name="viewModel">View model</param>
        public CustomerMasterDetailView(MainActivity mainActivity, CustomerMasterDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #endregion
		
        #region Overrides

        /// <summary>
        /// Initializes the master detail workspace
        /// </summary>
        protected override void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
        {
            // This caption is shown in the detail pane while no customer is selected.
            masterDetailWorkspace.NoDetailCaption = AppStrings.NoCustomerSelected;
        }

        #endregion
    }
}
