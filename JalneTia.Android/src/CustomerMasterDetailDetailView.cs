namespace JalneTia
{
    /// <summary>
    /// Customer master detail detail view
    /// </summary>
    public class CustomerMasterDetailDetailView : CustomerDetailView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMasterDetailDetailView"/> class.
        /// </summary>
        /// <param name="mainActivity">Main activity</param>
        /// <param name="viewModel">View model</param>
        public CustomerMasterDetailDetailView(MainActivity mainActivity, CustomerMasterDetailDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #endregion
    }
}
