/*
 * A MAUI page that exposes lazily created commands, each forwarding one user action to
 * AddLogoViewModel. When the page appears it asks the view model to set up the logo, and whenever
 * its size changes the LogoView control resizes itself. The back button is routed through the view
 * model when it allows going back.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class AddLogoView : MauiView<AddLogoViewModel>
{
    /// <summary>
    /// Each command is built on first read and the same instance is returned afterwards.
    /// </summary>
    private ICommand _closeCommand;
    public ICommand CloseCommand => _closeCommand ??= new
        RelayCommand(GoBack);

    private ICommand _nextStepCommand;
    public ICommand NextStepCommand => _nextStepCommand ??= new
        AsyncRelayCommand(NextStepAsync);

    private ICommand _uploadLogoCommand;
    public ICommand UploadLogoCommand => _uploadLogoCommand ??= new
        RelayCommand(UploadLogo);

    private ICommand _revertLogoCommand;
    public ICommand RevertLogoCommand => _revertLogoCommand ??= new
        RelayCommand(RevertLogo);

    private ICommand _viewLogoCommand;
    public ICommand ViewLogoCommand => _viewLogoCommand ??= new
        RelayCommand(ViewLogo);

    public AddLogoView(AddLogoViewModel viewModel) : base(viewModel)
    {
        // Set before InitializeComponent so the XAML bindings resolve against the view model as
        // the controls are created.
        BindingContext = ViewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        ViewModel.InitializeLogo();
    }

    protected override void OnSizeAllocated(double width,
        double height)
    {
        base.OnSizeAllocated(width, height);
        LogoView.AdjustSize();
    }

    private void ViewLogo() => ViewModel.ViewLogo();
    private void RevertLogo() => ViewModel.CreateLogoFromCompanyName();
    private void UploadLogo() => ViewModel.PickLogoFromLibrary();
    private void GoBack() => ViewModel.GoBack();
    private Task NextStepAsync() => ViewModel.BeginGotoContactDetailsViewAsync();

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled; false lets the platform's default back
        // handling run.
        if (ViewModel.AbleToNavigateBack)
        {
            ViewModel.GoBack();
            return true;
        }


        return false;
    }

}
