/*
 * Two thin detail screens for the estimate master-detail layout, one for each detail view
 * generation. Each passes its master-detail view model to the matching estimate detail view.
 */
namespace JalneTia
{
    public class EstimateMasterDetailDetailv2View : EstimateDetailv2View
    {
        public EstimateMasterDetailDetailv2View(MainActivity mainActivity, EstimateMasterDetailDetailv2ViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }
    }

    public class EstimateMasterDetailDetailView : EstimateDetailView
    {
        public EstimateMasterDetailDetailView(MainActivity mainActivity, EstimateMasterDetailDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }
    }
}
