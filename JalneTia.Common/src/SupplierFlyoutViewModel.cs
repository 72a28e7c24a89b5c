/*
 * Reuses the supplier list view model as is, passing the feature flag and navigation services to
 * its base constructor.
 */
namespace JalneTia
{
    public class SupplierFlyoutViewModel : SupplierListViewModel
    {
        public SupplierFlyoutViewModel(IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService, IDeviceService deviceService)
            : base(featureFlagService, pageNavigationService)
        {
        }
    }
}
