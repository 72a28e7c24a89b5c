/*
 * Shows one form section. The constructor builds the section through the form builder with the
 * view model's form state manager and schema version, renders it and sets it as the page content.
 * The hardware back button and the navigation back button both call Cancel. The option and action
 * buttons do nothing on this page.
 */
using JalneTia.Common.Forms;

namespace JalneTia
{
    /// <summary>
    /// Page for one section of a form, opened from the form overview; back closes it.
    /// </summary>
    public class FormSectionDetailView : MauiView<FormSectionDetailViewModel>, IFormDetailView<FormSectionDetailViewModel>
    {
        public FormSectionDetailView(FormSectionDetailViewModel viewModel) : base(viewModel)
        {
            var wrapper = FormBuilder.BuildSectionView(this, ViewModel.Section, ViewModel.FormStateManager, ViewModel.SchemaVersion);
            wrapper.RenderContent();
            Content = wrapper;
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.Cancel();
            // Returning true marks the back press as handled, so closing the page is left to the
            // view model's Cancel.
            return true;
        }

        public void NavigationBackButtonPressed(object sender, EventArgs e)
        {
            ViewModel.Cancel();
        }

        public void OptionButtonPressed(object sender, EventArgs e)
        {
        }

        public void ActionButtonPressed(object sender, EventArgs e)
        {
        }
    }
}
