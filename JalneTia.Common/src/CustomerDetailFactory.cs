/*
 * Chooses between the original and the v2 customer view models by the BetterMobile feature toggle,
 * so callers receive a base type and never name the variant directly.
 */
namespace JalneTia
{
    public static class CustomerDetailFactory
    {
        /// <summary>
        /// The v2 quick setup derives from CustomerQuickSetupViewModel, so both fit the same
        /// variable; the animation flag is set on whichever is built.
        /// </summary>
        public static ICustomerDetail CreateQuickSetup(IWorkspace workspace, bool dismissViewWithAnimation = true)
        {
            CustomerQuickSetupViewModel viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new CustomerQuickSetupViewModel(workspace) { DismissViewWithAnimation = dismissViewWithAnimation };
            else
                viewModel = new CustomerQuickSetupv2ViewModel(workspace) { DismissViewWithAnimation = dismissViewWithAnimation };
            return viewModel;
        }

        public static CustomerDetailViewModel CreateInstance(IWorkspace workspace, FastObservableCollection<CustomerEntity> list)
        {
            // The cast gives the conditional expression one type, the base
            // CustomerDetailViewModel.
            return FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile) ?
                (CustomerDetailViewModel)new CustomerDetailv2ViewModel(workspace, list) :
                new CustomerDetailViewModel(workspace, list);
        }

        public static CustomerDetailViewModel CreateMasterInstance(IWorkspace workspace, FastObservableCollection<CustomerEntity> list)
        {
            CustomerDetailViewModel viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new CustomerMasterDetailDetailViewModel(workspace, list);
            else
                viewModel = new CustomerMasterDetailDetailv2ViewModel(workspace, list);
            return viewModel;
        }
    }
}
