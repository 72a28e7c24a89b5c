/*
 * Binds the page to its view model, validates the view model's SystemOptions, and dismisses the
 * view when the back button is pressed.
 */
namespace JalneTia;

public partial class JobSettingsView : MauiView<JobSettingsViewModel>
{
    public JobSettingsView(JobSettingsViewModel viewModel)
    : base(viewModel)
    {
        BindingContext = ViewModel;
        ObjectToValidate = ViewModel.SystemOptions;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(false);
        // Returning true marks the back press as handled, so the default back navigation does not
        // also run.
        return true;
    }
}
