/*
 * Code-behind for a page whose close command and hardware back button both call the view model's
 * DismissView(false), while the send event awaits the view model's SendInvitation.
 */
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class CreateConnectionInvitationView : MauiView<CreateConnectionInvitationViewModel>
{
    private ICommand _closeCommand;
    /// <summary>
    /// Built on first access, then reused.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new AsyncRelayCommand(GoBackAsync));

    public CreateConnectionInvitationView(CreateConnectionInvitationViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        // Points validation at the view model's pending connection.
        ObjectToValidate = this.ViewModel.PendingConnection;
        InitializeComponent();
    }

    public Task GoBackAsync()
    {
        this.ViewModel.DismissView(false);
        return Task.CompletedTask;
    }

    public async void SendInvitation(object sender, EventArgs e)
    {
        await this.ViewModel.SendInvitation();
    }

    protected override bool OnBackButtonPressed()
    {
        this.ViewModel.DismissView(false);
        // Returning true marks the press as handled, so the default back navigation doesn't also
        // run.
        return true;
    }
}
