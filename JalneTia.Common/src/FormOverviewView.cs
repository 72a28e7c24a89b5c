/*
 * Page showing a form's overview, built once in the constructor and rebuilt whenever the view
 * model raises FormBodyLoaded while the page is visible. Button handlers forward to view model
 * actions, and the main action button emails an approved form but saves any other.
 */
using JalneTia.Common.Forms;
using JalneTia.Common.Presentation.Memory;

namespace JalneTia
{
    public class FormOverviewView : MauiView<FormOverviewViewModel>, IFormOverviewDetailView<FormOverviewViewModel>
    {
        public ScrollView MainScrollView;
        public FormFreeTextElementView SerialNumber;

        public FormOverviewView(FormOverviewViewModel viewModel) : base(viewModel)
        {
            // Cascading teardown is switched on before the first build.
            EnableTearDown();
            LoadPage();

        }


        protected override bool OnBackButtonPressed()
        {
            ViewModel.DismissView();
            // Returning true consumes the back press, so leaving the page is left to DismissView.
            return true;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing on disappearing keeps a hidden page from
            // rebuilding and stops repeated appearances from adding duplicate handlers.
            ViewModel.FormBodyLoaded += LoadPage;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.FormBodyLoaded -= LoadPage;
        }

        private void LoadPage()
        {
            var wrapper = FormBuilder.BuildFormOverviewView(this, ViewModel.FormBody, ViewModel.Form?.FormTemplateName);

            // Elements are rendered synchronously before the wrapper becomes the page content.
            wrapper.RenderContent();

            Content = wrapper;

            ObjectToValidate = ViewModel.Form;

            // With no form loaded, the page still shows the built content but skips required-field
            // tagging.
            if (ObjectToValidate is null)
                return;

            TagRequireFieldsAsync();

        }


        public void NavigationBackButtonPressed(object sender, EventArgs e)
        {
            ViewModel.Cancel();
        }

        public void OptionButtonPressed(object sender, EventArgs e)
        {
            ViewModel.ShowOptions();
        }


        public void ActionButtonPressed(object sender, EventArgs e)
        {


            // An approved form is emailed instead of saved, and saving is skipped.
            if (ViewModel.IsFormApproved)
            {
                ViewModel.Email();
                return;
            }

            ViewModel.Save();

        }

        public void ApproveButtonButtonPressed(object sender, EventArgs e)
        {
            ViewModel.Approve();
        }

        public void ViewActivityLogButtonPressed()
        {
            ViewModel.NavigateToActivityLogView();
        }

        private void EnableTearDown()
        {
            TearDownBehavior.SetCascade(this, true);
        }
    }
}
