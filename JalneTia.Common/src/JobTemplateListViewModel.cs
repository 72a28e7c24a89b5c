/*
 * Fills the generic template list with job templates and opens the job template editor for one of
 * them. GetTemplates asks for one page using the base class's SearchText and PageIndex. It passes
 * the result and the clear flag to LoadTemplates and reports whether the request returned
 * anything.
 */
namespace JalneTia
{
    /// <summary>
    /// Loads job templates one page at a time, filtered by the search text.
    /// </summary>
    public class JobTemplateListViewModel : ItemTemplateListViewModel<JobTemplateEntity, JobEntity, JobTemplateDetailData>
    {
        public JobTemplateListViewModel(IWorkspace workspace, IWorkspace detailWorkspace = null) : base(workspace, detailWorkspace)
        {
        }

        protected override async Task<bool> GetTemplates(bool clear, bool showBusyIndicator)
        {
            if (showBusyIndicator)
            {
                ShowBusyIndicator(AppStrings.LoadingTemplates);
            }

            var result = await TemplatesRequests.GetJobTemplates(SearchText, PageIndex);

            if (result != null)
            {
                LoadTemplates(result, clear);
            }

            if (showBusyIndicator)
            {
                HideBusyIndicator();
            }

            EndLoadingAnalytics();

            // A null result leaves the list unchanged and returns false, but the busy indicator is
            // still hidden and analytics still ended.
            return result != null;
        }

        public override async Task EditTemplate(JobTemplateEntity template)
        {
            // On a tablet with a detail workspace the editor opens beside the list; otherwise it
            // opens in the list's own workspace.
            var vm = new JobTemplateDetailViewModel(IsTablet && DetailWorkspace != null ? DetailWorkspace : Workspace, null, Templates);
            if (IsTablet)
            {
                // On a tablet, cancelling the editor clears the list's selection.
                vm.Cancelled += (sender, _) => { SelectedTemplate = null; };
            }

            await vm.Edit(template);
        }
    }
}
