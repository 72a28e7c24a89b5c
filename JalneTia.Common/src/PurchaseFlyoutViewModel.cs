namespace JalneTia
{
    /// <summary>
    /// Purchases list shown in the flyout; everything comes from PurchasesListViewModel.
    /// </summary>
    public class PurchaseFlyoutViewModel : PurchasesListViewModel
    {
        public PurchaseFlyoutViewModel(IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService, IDeviceService deviceService)
            : base(featureFlagService, pageNavigationService)
        {
        }
    }
}
