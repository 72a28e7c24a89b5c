/*
 * Binds the invoice settings view to its view model, and routes back presses through the model.
 */
namespace JalneTia
{
    public partial class InvoiceSettingsView : MauiView<InvoiceSettingsViewModel>
    {
        public InvoiceSettingsView(InvoiceSettingsViewModel viewModel) : base(viewModel)
        {
			this.BindingContext = this.ViewModel;
			ObjectToValidate = ViewModel.SystemOptions;
            InitializeComponent();
        }

		protected override bool OnBackButtonPressed()
		{
			_ = this.ViewModel.DismissView(false);
			
			// Returning true marks the press handled, so the default back navigation does not also
			// run.
			return true;
		}
	}
}
