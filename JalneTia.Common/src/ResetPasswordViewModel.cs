/*
 * Collects an email address, checks it against its attributes and asks the server for a reset
 * email. BeginResetPassword pushes the page; a successful request or Cancel pops it.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Asks the server to send a password reset email to the address entered.
    /// </summary>
    public class ResetPasswordViewModel : ViewModel
    {
        private string _emailAddress;

        public ResetPasswordViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        [ValueRequired]
        [EmailAddress]
        [Description(typeof(AppStrings), nameof(AppStrings.EmailAddress))]
        public string EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }

        public void BeginResetPassword()
        {
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// True when the server accepted the request; the page then closes.
        /// </summary>
        public async Task<bool> ResetPassword()
        {
            // Checks the required and email-format attributes on EmailAddress. When the check
            // fails, nothing is sent and the page stays open.
            if (!Validator.Validate(this))
            {
                return false;
            }

            ShowBusyIndicator();
            // Surrounding spaces are trimmed; a null address is passed on as null.
            var result = await LoginRequests.SendPasswordResetEmail(EmailAddress?.Trim());
            HideBusyIndicator();

            // Both false and null are reported as a network error, and the page stays open for
            // another try.
            if (result != true)
            {
                await AlertAsync(AppStrings.NetworkErrorMessage);
                return false;
            }

            await AlertAsync(AppStrings.PasswordResetTitle, AppStrings.PasswordResetEmailSentMessage);
            PopViewFromWorkspace(TransitionAnimation.Slide);
            return true;
        }

        public void Cancel()
        {
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }
    }
}
