/*
 * Quick job setup screen with a toolbar whose cancel and save buttons call the view model. Its
 * content is a JobDetailTablev2View bound to that same view model. The table is unbound together
 * with the screen, and screen data is sent each time the screen is shown.
 */
using Android.Views;

namespace JalneTia
{
    public class JobQuickSetupv2View : ToolBarContentView<JobQuickSetupv2ViewModel>
    {
        private JobDetailTablev2View _jobDetailTablev2View;

        public JobQuickSetupv2View(MainActivity mainActivity, JobQuickSetupv2ViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Job;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;

            var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save());
            toolBar.RightView = saveButton;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _jobDetailTablev2View = new JobDetailTablev2View(Context);
            // The table is bound to this screen's view model before it becomes the content view.
            _jobDetailTablev2View.Bind(ViewModel);

            contentHolder.SetContentView(_jobDetailTablev2View);
        }

        protected override void OnUnbind()
        {
            // Unbinding the table first detaches its Saved handler before the base unbinds the
            // screen.
            _jobDetailTablev2View.Unbind();

            base.OnUnbind();
        }

        protected override void OnShow()
        {
            // Screen data is sent before the base show logic runs.
            ViewModel.SendScreenData();

            base.OnShow();
        }
    }
}
