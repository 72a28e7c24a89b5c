/*
 * Code-behind for a sign-up page that leaves data and navigation work to its view model and wires
 * the UI around it. It builds the close and create-account commands on first use and sets a chain
 * of keyboard focus across the entry fields. It also handles the back button and link taps. On
 * appearing, it waits for the sign-up data to load before setting focus.
 */
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Layouts;
using JalneTia;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Internals;

namespace JalneTia;

public partial class CreateUserAccountView : MauiView<CreateUserAccountViewModel>
{
	private ICommand _closeCommand;
	private ICommand _createAccountCommand;

	/// <summary>
	/// Each command is created on first access through ??= and the same instance is reused after
	/// that.
	/// </summary>
	public ICommand CloseCommand => _closeCommand ??= new RelayCommand(GoBack);
	public ICommand CreateAccountCommand => _createAccountCommand ??= new AsyncRelayCommand(CreateAccountAsync);

	public CreateUserAccountView() : base(new CreateUserAccountViewModel())
	{
	}

	public CreateUserAccountView(CreateUserAccountViewModel viewModel) : base(viewModel)
	{ 
		InitializeComponent();
		SetupPicklists();
		BindingContext = viewModel;
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
		await ViewModel.LoadSignUpDataAsync();
		InitializeFocus();
	}

	private void InitializeFocus()
	{
		FullName.GetFocus(this, new FocusEventArgs(FullName, isFocused:true));
		FullName.Completed += CompanyName.GetFocus;
		CompanyName.Completed += Country.GetFocus;
		// Country goes through its own handler instead of a direct GetFocus because the next field
		// depends on whether State is shown.
		Country.Completed += SetCountryOnItemSelectedFocus;
		State.Completed += Email.GetFocus;
		Email.Completed += Password.GetFocus;
		Password.Completed += (_, _) =>
		{
			// Finishing the password field submits only when the command allows it;
			// AsyncRelayCommand by default refuses while an earlier run is still pending.
			if (CreateAccountCommand.CanExecute(null))
				CreateAccountCommand.Execute(null);
		};
	}

	public void SetCountryOnItemSelectedFocus(object sender, EventArgs e)
	{
		// When State is hidden, focus skips straight to Email.
		if (State.IsVisible)
		{
			State.GetFocus(sender, e);
			return;
		}

		Email.GetFocus(sender, e);
	}

	private void SetupPicklists()
	{
		Country.FieldToDisplay = "DisplayName";
		State.FieldToDisplay = nameof(CountryState.DisplayName);
	}

	protected override bool OnBackButtonPressed()
	{
		// While loading, returning false leaves the back press unhandled by this page; otherwise
		// it pops without animation and returns true to mark it handled.
		if (ViewModel.IsLoading) return false;

		GoBack();
		return true;
	}

	private void GoBack()
	{
		ViewModel.PopViewFromWorkspace(TransitionAnimation.None);
	}

	public void NextButtonClicked(object sender, EventArgs e)
	{
		ViewModel.GoToNextStep();
	}

	public void OnTermsLinkClicked(object sender, EventArgs e)
	{
		Launcher.OpenAsync(new Uri(AppStrings.TermsAndConditionsUrl));
	}

	public void OnPrivacyLinkClicked(object sender, EventArgs e)
	{
		Launcher.OpenAsync(new Uri(AppStrings.PrivacyPolicyUrl));
	}

	public void OnLoginLinkClicked(object sender, EventArgs e)
	{
		ViewModel.GotoLoginView();
	}

	private async Task CreateAccountAsync()
	{
		await ViewModel.CreateTrial();
	}
}
