/*
 * A job list view model that adds no behaviour of its own; its constructor forwards four of its
 * five services to JobListViewModel.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia;

public class JobFlyoutViewModel : JobListViewModel
{
	public JobFlyoutViewModel(IFeatureAccessService featureAccessService, IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService, IRolePermissionService rolePermissionService, IDeviceService deviceService)
		: base(featureAccessService, featureFlagService, pageNavigationService, rolePermissionService)
	{
	}
}
