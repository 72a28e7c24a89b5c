/*
 * Debug tools screen that sends each tap handler to its view model: opening and sharing logs, and
 * moving to feature toggles, 2FA settings and localisation. Clearing logs first asks for
 * confirmation through the dialog service fetched in the constructor, and only the Yes button
 * clears them. CloseCommand and the back button both close the view with a slide transition.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;
using Microsoft.Maui.Controls.Xaml;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Models;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request;

namespace JalneTia;

public partial class DebugInfoView : MauiView<DebugInfoViewModel>
{
    private readonly IDialogService _dialogService;
    private ICommand _closeCommand;

    /// <summary>
    /// Built on first read and then cached, so every binding gets the same command instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(DismissView);

    public DebugInfoView(DebugInfoViewModel viewModel) : base(viewModel)
    {
        _dialogService = AppContext.GetService<IDialogService>();
        // Set before InitializeComponent so the bindings in the loaded markup already see the view
        // model.
        BindingContext = viewModel;
        InitializeComponent();
    }

    //----------------------------------------------------------------------------------------------------------------------
    // Action Methods
    //----------------------------------------------------------------------------------------------------------------------
    
    public async void ClearLogsDirectory(object sender, EventArgs e)
    {
        // The No button has no command, so declining, like tapping outside, leaves the logs as
        // they are.
        var request = new ConfirmDialogRequest
        {
            Title = "Clear Logs?",
            Message = "Are your sure you want to clear logs?",
            PositiveButton = new ConfirmDialogOptionButton { Caption = AppStrings.Yes, Command = new RelayCommand(() => ViewModel.ClearLogs()) },
            NegativeButton = new ConfirmDialogOptionButton { Caption = AppStrings.No },
            EnableTapOutsideToCancel = true
        };
        // The dialog does the clearing itself through the Yes button's command.
        await _dialogService.ConfirmAsync(request);
    }

    public void OpenLogsDirectory(object sender, EventArgs e) => ViewModel.OpenLogsDirectory();

    public void OpenEventLog(object sender, EventArgs e) => ViewModel.OpenEventLog();
    public void OpenUserActionLog(object sender, EventArgs e) => ViewModel.OpenUserActionLog();

    public void OpenMapEventLog(object sender, EventArgs e) => ViewModel.MapEventLog();
    public void ShareMapEventLog(object sender, EventArgs e) => ViewModel.ShareMapEventLog();

    public void DismissView() => ViewModel.CloseView(TransitionAnimation.Slide);

    protected override bool OnBackButtonPressed()
    {
        ViewModel.CloseView(TransitionAnimation.Slide);
        // Returning true marks the back press as handled, so the platform's own back navigation is
        // skipped.
        return true;
    }
    
    public void GoToFeatureToggles(object sender, EventArgs e) => ViewModel.GoToFeatureToggles();

    public void GoTo2FASettings(object sender, EventArgs e) => ViewModel.GoTo2FASettings();

    public void OpenLocalisationView(object sender, EventArgs e) => ViewModel.GoToLocalisationView();
}
