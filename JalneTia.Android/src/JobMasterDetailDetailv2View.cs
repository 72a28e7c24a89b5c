/*
 * Master-detail job screen that forwards a JobMasterDetailDetailv2ViewModel into JobDetailv2View.
 */
using Android.Views;

namespace JalneTia
{
    public class JobMasterDetailDetailv2View : JobDetailv2View
    {
        public JobMasterDetailDetailv2View(MainActivity mainActivity, JobMasterDetailDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
    }
}
