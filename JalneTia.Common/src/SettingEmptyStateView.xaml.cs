/*
 * Shows a MAUI view bound to its view model, exposing a close command and a command that opens
 * header links. Closing and the hardware back button both call the view model's Dismiss, and the
 * learn-more handler forwards to the view model.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Windows.Input;

namespace JalneTia;

public partial class SettingEmptyStateView : MauiView<SettingEmptyStateViewModel>
{
    private ICommand _closeCommand;
    public ICommand CloseCommand
    {
        get
        {
            // Built on first read and cached, so every binding gets the same command.
            return _closeCommand ?? (_closeCommand = new RelayCommand(GoBack));
        }
    }
    
    private AsyncRelayCommand<string> _headerLinkTappedCommand;
    public IAsyncRelayCommand<string> HeaderLinkTappedCommand =>
        _headerLinkTappedCommand ?? (_headerLinkTappedCommand = new AsyncRelayCommand<string>(async (url) =>
        {
            // Hands the tapped link's URL to the platform launcher.
            await Launcher.OpenAsync(url);
        }));
    public SettingEmptyStateView(SettingEmptyStateViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }

    public void GoBack()
    {
        ViewModel.Dismiss();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.Dismiss();
        // Returning true marks the back press as handled, so default navigation is skipped and
        // dismissal is left to the view model.
        return true;
    }

    public void LearnMoreLinkClicked(object sender, EventArgs e)
    {
        ViewModel.LearnMoreClicked();
    }
}
