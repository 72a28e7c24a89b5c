/*
 * MAUI page bound to its view model that hands back navigation, permission-cell taps and save taps
 * to that view model.
 */
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccessRoleControlView : MauiView<AccessRoleControlViewModel>
{
    public AccessRoleControlView(AccessRoleControlViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;

        InitializeComponent();
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.DismissView();
    }
    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true marks the hardware back press as handled, so MAUI does not pop the page
        // itself and the view model's dismissal is used instead.
        return true;
    }
    public void OnAccessPermissionCellTapped(object sender, EventArgs e)
    {
        ViewModel?.OnAccessPermissionCellTapped();
    }
    public void OnSaveButtonTapped(object sender, EventArgs e)
    {
        ViewModel?.SaveRoleToStaffMember();
    }
}
