/*
 * Picks the v2 or original job view models by the BetterMobile feature toggle and returns them
 * under the original base types, so callers never name the variant.
 */
namespace JalneTia
{
    public static class JobDetailFactory
    {
        /// <summary>
        /// Job detail for an item in a list, with its parent entity.
        /// </summary>
        public static JobDetailViewModel CreateInstance(IWorkspace workspace, FastObservableCollection<JobEntity> list, Entity parent)
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile) ?
                new JobDetailv2ViewModel(workspace, list, parent) :
                new JobDetailViewModel(workspace, list, parent);
        }

        /// <summary>
        /// Job detail started from a customer together with a wrapped action instead of a list and
        /// parent.
        /// </summary>
        public static JobDetailViewModel CreateInstance(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile) ?
                new JobDetailv2ViewModel(workspace, customer, wrappedAction) :
                new JobDetailViewModel(workspace, customer, wrappedAction);
        }

        /// <summary>
        /// Master-detail variant of the list-based job detail.
        /// </summary>
        public static JobDetailViewModel CreateMasterInstance(IWorkspace workspace, FastObservableCollection<JobEntity> list, Entity parent)
        {
            JobDetailViewModel viewmodel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewmodel = new JobMasterDetailDetailViewModel(workspace, list, parent);
            else
                viewmodel = new JobMasterDetailDetailv2ViewModel(workspace, list, parent);

            return viewmodel;
        }

        public static JobQuickSetupViewModel CreateQuickSetup(IWorkspace workspace)
        {
            // Casting gives both branches of the conditional the JobQuickSetupViewModel type.
            return FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile) ?
                (JobQuickSetupViewModel)new JobQuickSetupv2ViewModel(workspace) :
                new JobQuickSetupViewModel(workspace);
        }
    }
}
