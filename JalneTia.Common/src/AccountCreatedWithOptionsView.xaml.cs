/*
 * Binds the view to its view model and, on its first appearance only, plays an animation and
 * vibrates the device.
 */
using CommunityToolkit.Maui.Markup;

namespace JalneTia;

public partial class AccountCreatedWithOptionsView : MauiView<AccountCreatedWithOptionsViewModel>
{
    private bool _showCongrats;

    public AccountCreatedWithOptionsView(AccountCreatedWithOptionsViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;

        _showCongrats = false;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (_showCongrats)
        {
            return;
        }

        AnimationView.PlayAnimation();
        ServiceManager.Current.DeviceService.Vibrate();

        // Set only after both effects run, so later OnAppearing calls return early.
        _showCongrats = true;
    }
}
