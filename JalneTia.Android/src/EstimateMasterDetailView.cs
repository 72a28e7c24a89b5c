/*
 * A master-detail container for estimates. The only thing it sets itself is the caption shown in
 * the detail pane when no estimate is selected.
 */
namespace JalneTia
{
    public class EstimateMasterDetailView : MasterDetailView<EstimateMasterDetailViewModel>,
        IMasterDetailWorkspaceContainer
    {
        public EstimateMasterDetailView(MainActivity mainActivity, EstimateMasterDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
        {
            masterDetailWorkspace.NoDetailCaption = AppStrings.NoEstimateSelected;
        }
    }
}
