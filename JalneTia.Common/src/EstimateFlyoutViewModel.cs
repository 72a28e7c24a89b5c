using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia;

/// <summary>
/// Quote list shown in the flyout; all of its behaviour comes from the quote list view model.
/// </summary>
public class EstimateFlyoutViewModel : EstimateListViewModel
{
    public EstimateFlyoutViewModel(IFeatureAccessService featureAccessService, IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService)
        : base(featureAccessService, featureFlagService, pageNavigationService)
    {
    }
}
