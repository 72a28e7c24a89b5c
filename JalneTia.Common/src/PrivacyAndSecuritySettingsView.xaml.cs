/*
 * Code-behind that binds the page to its view model and passes the close command, the back button
 * and the button events on to view-model methods, closing with a slide transition.
 */
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia
{
    public partial class PrivacyAndSecuritySettingsView : MauiView<PrivacyAndSecuritySettingsViewModel>
    {
        // Commands
        ICommand _closeCommand;
        /// <summary>
        /// Built on first access and then cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ??= new CommunityToolkit.Mvvm.Input.RelayCommand(DismissView);

        public PrivacyAndSecuritySettingsView(PrivacyAndSecuritySettingsViewModel viewModel) : base(viewModel)
        {
            BindingContext = ViewModel;

            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {	
        	ViewModel?.CloseView(TransitionAnimation.Slide);			
			// Returning true marks the back press as handled, so closing happens only through the
			// view model's slide transition.
			return true;
        }
		
		private void DismissView() => ViewModel?.CloseView(TransitionAnimation.Slide);

        public void OnRemoveTrustedDevices(object sender, EventArgs e)
        {
            ViewModel.RemoveTrustedDevices();
        }

        public async void OnChangeAuthenticationMobileNumber(object sender, EventArgs e)
        {
            await ViewModel.ChangeAuthenticationMobileNumber();
        }

        public void OnChangePassword(object sender, EventArgs e)
        {
            ViewModel.ChangePassword();
        }
    }
}
