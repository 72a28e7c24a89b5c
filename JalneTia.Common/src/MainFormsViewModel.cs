/*
 * Supplies the Forms main screen's view model; its constructor passes all six services straight to
 * MainViewModel and adds no state or behaviour of its own.
 */
using Mellatra.Core;
using JalneTia.Common;

namespace JalneTia
{
    /// <summary>
    /// Gives the Forms main view the base constructor's dependencies unchanged.
    /// </summary>
    public class MainFormsViewModel : MainViewModel
    {
        /// <summary>
        /// The arguments are forwarded in the same order, so they must match the base constructor's
        /// order.
        /// </summary>
        public MainFormsViewModel(Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService featureAccessService,
            IFeatureFlagService featureFlagService,
            IRolePermissionService rolePermissionService,
            IPageNavigationService pageNavigationService,
            IDeepLinkHandler deepLinkHandler,
            IRouteService routeService):
            base(featureAccessService,
            featureFlagService,
            rolePermissionService,
            pageNavigationService,
            deepLinkHandler,
            routeService)
        {
        }
    }
}
