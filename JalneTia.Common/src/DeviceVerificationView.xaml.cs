/*
 * A MAUI page where the user works with a verification code, exposing lazily created async
 * commands that forward to the view model or a support service. The hardware back button is always
 * consumed, and it runs the close command only when the view model allows going back. On
 * appearing, focus is requested on the VerificationCode element.
 */
using System;
using System.Threading.Tasks;
using JalneTia.Common.Views.Common.Behaviors;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

public partial class DeviceVerificationView : MauiView<DeviceVerificationViewModel>
{
    
    private ICommand? _closeCommand;
    /// <summary>
    /// Created on first read and cached, so every binding gets the same command instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);
    
    private ICommand? _submitCommand;
    public ICommand SubmitCommand => _submitCommand ??= new AsyncRelayCommand(SubmitAsync);
    
    private ICommand? _resendCommand;
    public ICommand ResendCommand => _resendCommand ??= new AsyncRelayCommand(ResendCodeAsync);
    
    private ICommand? _contactSupportCommand;
    public ICommand ContactSupportCommand => _contactSupportCommand ??= new AsyncRelayCommand(ContactSupportAsync);

    public DeviceVerificationView(DeviceVerificationViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        
        BindingContext = viewModel;
    }
    
    protected override bool OnBackButtonPressed()
    {
        // Returning true here without running anything blocks back navigation entirely.
        if (!ViewModel.AllowBack)
        {
            return true;
        }
        
        // AsyncRelayCommand reports false while a previous run is still going, so repeated presses
        // don't start a second go-back.
        if (CloseCommand.CanExecute(null))
        {
            CloseCommand.Execute(null);
        }
        
        // True marks the press as handled, so navigation happens only through the view model.
        return true;
    }
    
    private async Task GoBackAsync()
    {
        await ViewModel.GoBackAsync();
    }
    
    private Task SubmitAsync()
    {
        return ViewModel.SubmitVerificationCodeAsync();
    }
    
    private Task ResendCodeAsync()
    {
        return ViewModel.ResendCodeAsync();
    }

    private Task ContactSupportAsync()
    {
        return AppContext.GetService<ISupportService>().GoToArticleAsync("360021619113");
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        VerificationCode?.GetFocus(this, EventArgs.Empty);
    }
}
