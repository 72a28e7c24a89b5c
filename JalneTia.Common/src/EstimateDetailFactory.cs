/*
 * Builds estimate and estimate-line view models, picking the v2 class when the BetterMobile
 * feature toggle is on and the original otherwise. Each method returns an interface or base type,
 * so callers work with either variant the same way. Line detail views are further chosen by cost
 * type.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace JalneTia
{
    public static class EstimateDetailFactory
    {
        /// <summary>
        /// Detail for an estimate within a list of estimates, with entity passed through unchanged
        /// to the chosen constructor.
        /// </summary>
        public static IEstimateDetail CreateInstance(IWorkspace workspace, FastObservableCollection<EstimateEntity> entities, Entity entity)
        {
            IEstimateDetail viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new EstimateDetailViewModel(workspace, entities, entity);
            else
                viewModel = new EstimateDetailv2ViewModel(workspace, entities, entity);
            return viewModel;
        }

        /// <summary>
        /// Detail started from a customer together with an action; entity must be a CustomerEntity,
        /// or the cast throws InvalidCastException.
        /// </summary>
        public static IEstimateDetail CreateInstance(IWorkspace workspace, Entity entity, IActionable actionable)
        {
            IEstimateDetail viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new EstimateDetailViewModel(workspace, (CustomerEntity)entity, actionable);
            else
                viewModel = new EstimateDetailv2ViewModel(workspace, (CustomerEntity)entity, actionable);
            return viewModel;
        }

        /// <summary>
        /// Master-detail variant of the list-based estimate detail, built from the same arguments.
        /// </summary>
        public static IEstimateDetail CreateMasterDetailInstance(IWorkspace workspace, FastObservableCollection<EstimateEntity> estimates, Entity entity)
        {
            IEstimateDetail viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new EstimateMasterDetailDetailViewModel(workspace, estimates, entity);
            else
                viewModel = new EstimateMasterDetailDetailv2ViewModel(workspace, estimates, entity);
            return viewModel;
        }

        /// <summary>
        /// costType selects a specialised line view: BOM, Labour, Misc and Product each get their
        /// own class, and any value matching none of the four constants gets the generic
        /// EstimateLineDetail class of the same variant.
        /// </summary>
        public static IEstimateLineDetail CreateLineInstance(IWorkspace workspace, int costType = 0)
        {
            IEstimateLineDetail viewModel;
            // Unlike the other methods, this test is not negated, so the first branch here builds
            // the v2 classes.
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
            {
                switch (costType)
                {
                    // Case labels must be compile-time constants, so the EstimateLineCostType
                    // members used here are const values.
                    case EstimateLineCostType.BOM:
                        viewModel = new BOMEstimateLineDetailv2ViewModel(workspace);
                        break;
                    case EstimateLineCostType.Labour:
                        viewModel = new LabourEstimateLineDetailv2ViewModel(workspace);
                        break;
                    case EstimateLineCostType.Misc:
                        viewModel = new MiscEstimateLineDetailv2ViewModel(workspace);
                        break;
                    case EstimateLineCostType.Product:
                        viewModel = new ProductEstimateLineDetailv2ViewModel(workspace);
                        break;
                    default:
                        viewModel = new EstimateLineDetailv2ViewModel(workspace);
                        break;
                }
            }
            else
            {
                // Same cost-type mapping as above, with the original classes.
                switch (costType)
                {
                    case EstimateLineCostType.BOM:
                        viewModel = new BOMEstimateLineDetailViewModel(workspace);
                        break;
                    case EstimateLineCostType.Labour:
                        viewModel = new LabourEstimateLineDetailViewModel(workspace);
                        break;
                    case EstimateLineCostType.Misc:
                        viewModel = new MiscEstimateLineDetailViewModel(workspace);
                        break;
                    case EstimateLineCostType.Product:
                        viewModel = new ProductEstimateLineDetailViewModel(workspace);
                        break;
                    default:
                        viewModel = new EstimateLineDetailViewModel(workspace);
                        break;
                }
            }
            return viewModel;
        }

        public static IEstimateBomLineDetail CreateBomLineInstance(IWorkspace workspace)
        {
            // The cast to IEstimateBomLineDetail gives both branches of the conditional one type.
            return FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile) ?
                (IEstimateBomLineDetail)new EstimateBOMLineDetailv2ViewModel(workspace) :
                new EstimateBOMLineDetailViewModel(workspace);
        }
    }
}
