/*
 * Lists job templates through the shared ItemTemplateListView, supplying only a page title built
 * from the job template type name.
 */
using Android.Content;

namespace JalneTia
{
    public class JobTemplateListView : ItemTemplateListView<JobTemplateListViewModel, JobTemplateEntity, JobEntity, JobTemplateDetailData>
    {
        public JobTemplateListView(MainActivity mainActivity, JobTemplateListViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }

        protected override string PageTitle => string.Format(AppStrings.ItemTemplates, TemplateHelpers.TemplateType(typeof(JobTemplateEntity)));
    }
}
