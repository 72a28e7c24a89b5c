/*
 * Job detail screen that passes the activity and view model directly to JobDetailView.
 */
using Android.Views;

namespace JalneTia
{
    public class JobDetailv2View : JobDetailView
    {
        private JobDetailTablev2View _jobDetailTablev2View;
        private TabBar _tabBar;

        public JobDetailv2View(MainActivity mainActivity, JobDetailViewModel viewModel) : base(mainActivity, viewModel)
        {

        }
    }
}
