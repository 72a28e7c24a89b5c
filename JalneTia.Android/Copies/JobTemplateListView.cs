/*
 * Job template list: fills in the shared item template list with the job template view model and
 * entity types, and supplies only the page title.
 */
namespace JalneTia
{
    public class JobTemplateListView : ItemTemplateListView<JobTemplateListViewModel, JobTemplateEntity, JobEntity, JobTemplateDetailData>
    {
        #region Override
        protected override string PageTitle
        {
            get
            {
                // The title is the ItemTemplates format, filled with
                // TemplateHelpers.TemplateType's result for JobTemplateEntity.
                return string.Format(AppStrings.ItemTemplates, TemplateHelpers.TemplateType(typeof(JobTemplateEntity)));
            }
        }
        #endregion

        #region Constructor
        public JobTemplateListView(MainActivity mainActivity, JobTemplateListViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
        #endregion
    }
}
