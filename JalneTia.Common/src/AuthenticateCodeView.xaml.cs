using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public partial class AuthenticateCodeView : MauiView<AuthenticateCodeViewModel>
{
	/// <summary>
	/// Submit code command.
	/// </summary>
	public IAsyncRelayCommand SubmitCodeCommand => new AsyncRelayCommand(ViewModel.SubmitVerificationCodeAsync);

	/// <summary>
	/// Cancel command.
	/// </summary>
	public IRelayCommand CancelCommand => new RelayCommand(ViewModel.GoBack);

	/// <summary>
	/// Resend code command.
	/// </summary>
	public IAsyncRelayCommand ResendCodeCommand => new AsyncRelayCommand(ViewModel.ResendCodeAsync);

	/// <summary>
	/// Contact support command.
	/// </summary>
	public IAsyncRelayCommand ContactSupportCommand => new AsyncRelayCommand(
		OnContactSupportAsync);

	/// <summary>
	/// Resolved with its view model; the page shows the code form or, while IsDisabled is true,
	/// only the lockout message, as both are bound to that flag.
	/// </summary>
	public AuthenticateCodeView(AuthenticateCodeViewModel viewModel)
		: base(viewModel)
	{
		// Set before InitializeComponent so bindings to view model properties such as IsDisabled
		// resolve when the XAML loads.
		BindingContext = ViewModel;
		InitializeComponent();
	}

	protected override bool OnBackButtonPressed()
	{
		ViewModel.GoBack();
		// GoBack runs first and handles the navigation, so the hardware back press is
		// consumed.
		return true;
	}

	public void NavigationBackButtonPressed(object sender, EventArgs e)
	{
		ViewModel.GoBack();
	}


	/// <summary>
	/// Submits the code.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event arguments.</param>
	public void OnSubmitCode(object sender, EventArgs e)
	{
		ViewModel.SubmitVerificationCode();
	}

	/// <summary>
	/// Resends the code.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event arguments.</param>
	public void OnResendCode(object sender, EventArgs e)
	{
		ViewModel.ResendCode();
	}
	/// <summary>
	/// Handles the <see cref="E:ContactSupport" /> event.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	public void OnContactSupport(object sender, EventArgs e)
	{
		ViewModel.ContactSupport();
	}
	/// <summary>
	/// Handles the <see cref="E:ContactSupport" /> event.
	/// </summary>
	public async Task OnContactSupportAsync()
	{
		await ViewModel.ContactSupportAsync();
	}
	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Focuses the code entry each time the page appears, so typing starts without a tap;
		// skipped when the named control is not yet created.
		VerificationCode?.GetFocus(this, EventArgs.Empty);
	}
}
