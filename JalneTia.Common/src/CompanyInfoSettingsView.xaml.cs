/*
 * Page that binds its view model, validates the view model's SystemOptions, and routes back
 * presses and currency and time-zone taps to view-model methods and commands.
 */
namespace JalneTia;

public partial class CompanyInfoSettingsView : MauiView<CompanyInfoSettingsViewModel>
{
    public CompanyInfoSettingsView(CompanyInfoSettingsViewModel viewModel)
        : base(viewModel)
    {
        BindingContext = viewModel;
        ObjectToValidate = viewModel.SystemOptions;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true marks the press as handled, so the default back navigation is skipped and
        // DismissView alone closes the page.
        return true;
    }

    public void OnCurrencyTapped(object sender, EventArgs e)
    {
        ViewModel.CurrencyTappedCommand.Execute(this);
    }

    public void OnTimeZoneTapped(object sender, EventArgs e)
    {
        ViewModel.TimeZoneTappedCommand.Execute(this);
    }
}
