using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;
public partial class ChangeCurrentPasswordView : MauiView<ChangeCurrentPasswordViewModel>
{
    public ChangeCurrentPasswordView(ChangeCurrentPasswordViewModel viewModel) : base(viewModel)
    {
        // Binding context is set before the markup loads, so bindings attach to the view model at
        // once.
        BindingContext = ViewModel;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.GoBack();
        // Hardware back runs the same view-model step as the bar's back button, which closes the
        // page, so the back press is handled.
        return true;
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.GoBack();
    }

    public void OnChangePassword(object sender, EventArgs e)
    {
        ViewModel.ChangePassword();
    }
}
