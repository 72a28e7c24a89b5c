/*
 * Hosts the supplier step as a MAUI page whose next-step command defers to the view model, while
 * the hardware back button is swallowed.
 */
using System.Windows.Input;
using AutoMapper;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace JalneTia;

public partial class CompanySuppliersView : MauiView<CompanySuppliersViewModel>
{
	private ICommand _nextStepCommand;

	/// <summary>
	/// Created on first read and then reused.
	/// </summary>
	public ICommand NextStepCommand => _nextStepCommand ??= new AsyncRelayCommand(GoToNextStepAsync);

	public CompanySuppliersView(CompanySuppliersViewModel viewModel) : base(viewModel)
	{
		// Set before InitializeComponent so XAML bindings resolve against the view model.
		BindingContext = ViewModel;

		InitializeComponent();
	}

	private Task GoToNextStepAsync()
	{
		return ViewModel.NextStepAsync();
	}

	/// <summary>
	/// Returning true marks the press as handled.
	/// </summary>
	protected override bool OnBackButtonPressed()
	{
		// go to previous screen not allowed

		return true;
	}
}
