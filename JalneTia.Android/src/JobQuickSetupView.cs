/*
 * Quick-setup screen for a job. The toolbar's Cancel and Save call the view model directly, and
 * the content is a JobDetailTableView bound to the same view model. InitializeContent creates and
 * binds that table, and OnUnbind unbinds it before the base unbind runs. OnUnbind therefore
 * depends on InitializeContent having already set the field.
 */
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobQuickSetupView : ToolBarContentView<JobQuickSetupViewModel>
    {
        JobDetailTableView _jobDetailTablev2View;

        public JobQuickSetupView(MainActivity mainActivity, JobQuickSetupViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Job;

            // Cancel Bar Button
            ToolBarButton cancelItem = new ToolBarButton(this.Context, SystemButtonType.Cancel, () =>
            {
                this.ViewModel.Cancel();
            });
            toolBar.LeftView = cancelItem;

            // Save Bar Button
            ToolBarButton saveItem = new ToolBarButton(this.Context, SystemButtonType.Save, () =>
            {
                this.ViewModel.Save();
            });
            toolBar.RightView = saveItem;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            // The table view is kept in a field so OnUnbind can release its bindings later.
            _jobDetailTablev2View = new JobDetailTableView(this.Context);
            _jobDetailTablev2View.Bind(ViewModel);
            contentHolder.SetContentView(_jobDetailTablev2View);
        }

        protected override void OnUnbind()
        {
            this._jobDetailTablev2View.Unbind();

            base.OnUnbind();
        }
    }
}
