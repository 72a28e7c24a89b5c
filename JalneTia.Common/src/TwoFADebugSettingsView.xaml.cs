/*
 * Page that hands its user actions to its view model: back navigation removes it from the
 * workspace, and the buttons clear the device ID or save.
 */
using CommunityToolkit.Maui.Markup;


namespace JalneTia;

public partial class TwoFADebugSettingsView : MauiView<TwoFADebugSettingsViewModel>
{
    public TwoFADebugSettingsView(TwoFADebugSettingsViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        // Uses a slide transition, unlike the hardware back path.
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.PopViewFromWorkspace();
        // True marks the back press as handled, so MAUI does not also navigate back on its own.
        return true;
    }

    public void ClearDeviceIdButton_Clicked(object sender, EventArgs e)
    {
        ViewModel.ClearDeviceId();
    }

    public void SaveButtonClicked(object sender, EventArgs e)
    {
        ViewModel.Save();
    }
}
