using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

/// <summary>
/// The landing page before sign-in: create an account or log in (and, on debug builds, edit the
/// environment). Its view model pushes it as the sole page of the main workspace.
/// </summary>
public partial class PreLoginView : MauiView<PreLoginViewModel>
{
    #region Commands
    /// <summary>
    /// Opens the login page
    /// </summary>
    public ICommand LoginCommand => _loginCommand ??= new AsyncRelayCommand(() => ViewModel.GoToLoginPageAsync());
    private ICommand? _loginCommand;

    /// <summary>
    /// Starts creating a trial account
    /// </summary>
    public ICommand SignUpCommand => _signUpCommand ??= new RelayCommand(() => ViewModel.GoToSignupPage());
    private ICommand? _signUpCommand;

    /// <summary>
    /// Opens the environment editor (debug builds only)
    /// </summary>
    public ICommand EnvironmentEditorCommand => _environmentEditorCommand ??= new RelayCommand(() => ViewModel.GoToEnvironmentEditorPage());
    private ICommand? _environmentEditorCommand;
    #endregion

    public PreLoginView(PreLoginViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
