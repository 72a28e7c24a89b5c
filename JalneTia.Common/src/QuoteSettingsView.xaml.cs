/*
 * Code-behind page that binds to and validates against its view model, and hands hardware back
 * presses to the view model's dismissal.
 */
namespace JalneTia
{
    public partial class QuoteSettingsView
    {
        public QuoteSettingsView(QuoteSettingsViewModel viewModel) : base(viewModel)
        {
            BindingContext = ViewModel;
            ObjectToValidate = ViewModel;

            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.DismissView(false);

            // Returning true marks the back press as handled, so the platform does not pop the
            // page by itself.
            return true;
        }
    }
}
