/*
 * Code-behind for an email view: back presses dismiss it through the view model, and the send
 * button triggers the send.
 */
using System;

namespace JalneTia;

public partial class ScheduleUpdateEmailView : MauiView<ScheduleUpdateEmailViewModel>
{
    public ScheduleUpdateEmailView(ScheduleUpdateEmailViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
    public void BackButton_Clicked(object sender, EventArgs e)
    {
        ViewModel.Dismiss();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.Dismiss();
        // Returning true marks the back press as handled, so the default back navigation does not
        // also run.
        return true;
    }

    public void SendButton_Clicked(object sender, EventArgs e)
    {
        ViewModel.DoSendEmail();
    }
}
