/*
 * Shows the detail page for one certification licence: the constructor binds the view model and
 * sets its Licence as the object to validate, both back buttons call the view model's Cancel, and
 * the save button awaits SaveAsync.
 */
using System;
using JalneTia;

namespace JalneTia
{
    public partial class CertificationLicenseDetailView : MonoFormsView<CertificationLicenseDetailViewModel>
    {
        public CertificationLicenseDetailView(CertificationLicenseDetailViewModel viewModel) : base(viewModel)
        {
            ApplyToolbarViewStatusBarTheme();
            BindingContext = viewModel;

            ObjectToValidate = viewModel.Licence;

            InitializeComponent();
        }

        public void NavigationBackButtonPressed(object sender, EventArgs e)
        {
            ViewModel.Cancel();
        }

        public async void OnSaveButtonClicked(object sender, EventArgs e)
        {
            await ViewModel.SaveAsync();
        }

        // Situations like double pressing back can leave view models open, forcing details moers later.
        // this will fix this.
        protected override bool OnBackButtonPressed()
        {
            ViewModel.Cancel();
            // Returning true marks the hardware back press as handled, so the default page pop
            // does not run.
            return true;
        }
    }
}
