/*
 * Code-behind for an invitation detail page that passes close, disable-link and hardware
 * back-button actions to its view model.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public partial class ConnectionInvitationDetailView : MauiView<ConnectionInvitationDetailViewModel>
{
    private ICommand? _closeCommand;

    /// <summary>
    /// Created on first access and then cached, so every binding gets the same command.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);

    public ConnectionInvitationDetailView(ConnectionInvitationDetailViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }

    public Task GoBackAsync() => ViewModel.CloseViewAsync(TransitionAnimation.Slide);

    public void Disable_Clicked(object sender, EventArgs e)
    {
        ViewModel.DisableInvitationLink();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.Dismiss();
        // Returning true marks the back press as handled, so the platform does not also navigate
        // back after Dismiss.
        return true;
    }
}
