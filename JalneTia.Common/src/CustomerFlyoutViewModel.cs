
/*
 * Customer list view model subclass that passes its feature flag and navigation services to the
 * base constructor.
 */
namespace JalneTia;

public class CustomerFlyoutViewModel(IFeatureFlagService featureFlagService,
    IPageNavigationService pageNavigationService, IDeviceService deviceService) : CustomerListViewModel(featureFlagService,
    pageNavigationService)
{
}
