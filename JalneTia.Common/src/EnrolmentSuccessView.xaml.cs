/*
 * Shows the enrolment success page and routes both the close command and the hardware back button
 * to the view model's ContinueWithLogin.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia
{
	public partial class EnrolmentSuccessView : MauiView<EnrolmentSuccessViewModel>
	{
		#region Commands
		private ICommand _closeCommand;
		#endregion

		#region Properties
		/// <summary>
		/// Created on first read and then cached, so every binding gets the same instance.
		/// </summary>
		public ICommand CloseCommand => _closeCommand ??= new RelayCommand(Continue);
		#endregion

		public EnrolmentSuccessView(EnrolmentSuccessViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
			BindingContext = viewModel;
		}

		protected override bool OnBackButtonPressed()
		{
			base.OnBackButtonPressed();
			ViewModel.ContinueWithLogin();
			// Returning true marks the back press as handled, so the platform's default back
			// navigation does not run.
			return true;
		}

		private void Continue()
		{
			ViewModel.ContinueWithLogin();
		}
	}
}
