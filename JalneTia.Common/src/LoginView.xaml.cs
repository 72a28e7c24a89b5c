using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Material;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

using JalneTia.Common.Views.Common.Behaviors.Modern;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

/// <summary>
/// LoginView page
/// </summary>
public partial class LoginView : MauiView<LoginViewModel>
{
    #region Commands
    /// <summary>
    /// Close command 
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);
    private ICommand? _closeCommand;
    /// <summary>
    /// Login command 
    /// </summary>
    public ICommand LoginCommand => _loginCommand ??= new AsyncRelayCommand(LoginAsync);
    private ICommand? _loginCommand;

    /// <summary>
    /// Reset the password
    /// </summary>
    public ICommand ResetPasswordCommand => _resetPasswordCommand ??= new RelayCommand(ResetPassword);
    private ICommand _resetPasswordCommand;

    /// <summary>
    /// Create an account
    /// </summary>
    public ICommand CreateAccountCommand => _createAccountCommand ??= new AsyncRelayCommand(CreateAccountAsync);
    private ICommand _createAccountCommand;

    #endregion

    /// <summary>
    /// Constructor of view
    /// </summary>
    /// <param name="viewModel">Login view model</param>
    public LoginView(LoginViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Short pause before focusing, so the focus request lands after the page has been laid out
        // on screen; focusing straight away may not raise the keyboard.
        await Task.Delay(300);
        InitializeFocus();
    }

    /// <summary>
    /// Initializes the focus of the view
    /// </summary>
    private void InitializeFocus()
    {
        UserName.GetFocus(this, new FocusEventArgs(UserName, true));
        // Handlers are removed before being added, so a page shown again keeps a single Completed
        // handler on each field.
        UserName.Completed -= Password.GetFocus;
        UserName.Completed += Password.GetFocus;
        Password.Completed -= OnPasswordCompleted;
        Password.Completed += OnPasswordCompleted;
    }

    private void OnPasswordCompleted(object? sender, EventArgs e) => LoginCommand?.Execute(null);

    /// <summary>
    /// Process the login request
    /// </summary>
    private async Task LoginAsync()
    {
        // Focus is cleared on both fields before the request so the keyboard closes and any
        // pending text edit is committed to the bound properties.
        UserName.ClearFocus();
        Password.ClearFocus();
        await ViewModel.ProcessLoginRequest();
    }

    /// <summary>
    /// Reset the password
    /// </summary>
    private void ResetPassword() => ViewModel.ResetPassword();

    /// <summary>
    /// Create an account
    /// </summary>
    private async Task CreateAccountAsync()
    {
        // The page is dismissed and the session cleared before account creation starts, so the new
        // flow begins without a half-open login.
        await GoBackAsync();
        ViewModel.CreateAccount();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true while loading consumes the back press instead of dismissing mid-request.
        if (ViewModel.IsLoading)
            return true;

        GoBackAsync();
        return true;
    }

    /// <summary>
    /// Close this page and go back to the previous page
    /// </summary>
    private async Task GoBackAsync()
    {
        ViewModel.DismissModalView(TransitionAnimation.None);
        await OnDismissAsync();
    }

    private async Task OnDismissAsync()
    {
        // An active session is logged out; otherwise only pending session activity is cleared.
        if (AppContext.Current.AuthenticationHelper.IsLoggedIn())
        {
            await AppContext.Current.AuthenticationHelper.LogoutAsync(true);
        }
        else
        {
            AppContext.Current.AuthenticationHelper.ClearUserSessionActivity();
        }
    }
}
