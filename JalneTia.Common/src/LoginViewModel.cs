/*
 * Runs the credential login flow. BeginLogin or BeginLoginAsync stores the caller's callback. It
 * then goes to PIN login when a login ID is saved and PIN is enabled, and otherwise presents this
 * view modally. ProcessLoginRequest sends the credentials and branches on the returned session:
 * lockout, failed authentication, no companies, trusted device or code verification, device
 * enrolment, or plain device registration. A successful path ends in ContinueLogin, or in
 * HandleAuthenticatedLoginResult on the PIN path; both store the session on AppContext and fire
 * the callback once. Several failure paths clear the saved login ID so the next start shows the
 * form instead of PIN.
 */
using Mellatra.Core.Application.Authentication.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Login;
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia
{
    public class LoginViewModel : ViewModel
    {
        private readonly ICookieService _cookieService;
        private readonly IMessagingService _messagingService;
        private readonly IRegisterDeviceService _registerDeviceService;

        /// <summary>
        /// Set by the Begin methods and cleared by InvokeCallback after its first call.
        /// </summary>
        private Action _callback;
        private string _userName;
        private string _password;

        [ValueRequired]
        [Description(typeof(AppStrings), "User_Name")]
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value, "UserName");
        }

        [ValueRequired]
        [Description(typeof(AppStrings), "Password")]
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value, "Password");
        }

        public LoginViewModel(ICookieService cookieService, IMessagingService messagingService, IRegisterDeviceService registerDeviceService)
        {
            _cookieService = cookieService;
            _messagingService = messagingService;
            _registerDeviceService = registerDeviceService;
        }

        public void BeginLogin(Action callback)
        {
            _callback = callback;

            // Check for Saved Login ID; show PIN if enabled, else show Login view
            var userName = GetSavedUserName();
            // PIN login needs both a non-blank saved login ID and PIN enabled; otherwise the login
            // form is presented.
            if (!string.IsNullOrWhiteSpace(userName) && AppContext.Current.UserSettings.IsPinEnabled)
            {
                LoginWithPin(userName, null);
                return;
            }

            PresentModalView();
        }
        public async Task BeginLoginAsync(Action callback)
        {
            _callback = callback;

            // Check for Saved Login ID; show PIN if enabled, else show Login view
            var userName = GetSavedUserName();
            if (!string.IsNullOrWhiteSpace(userName) && AppContext.Current.UserSettings.IsPinEnabled)
            {
                LoginWithPin(userName, null);
                return;
            }

            // Branches the same way as BeginLogin, but here the modal presentation is awaited. The
            // PIN path still returns before PIN login finishes.
            await PresentModalViewAsync();
        }

        public async Task ProcessLoginRequest()
        {
            //Need to check everything again just in case PIN was requested
            if (!Validator.Validate(this))
            {
                return;
            }

            // The finally block resets this on every exit, including early returns and exceptions.
            IsLoading = true;

            try
            {
                // Send request to server
                var loginWithStartupData = await Login();
                // A null reply and an unauthenticated session both give the same generic failure
                // message under ServerMessage.
                if (loginWithStartupData == null)
                {
                    ValidationErrors.Add(new ValidationResult(AppStrings.LoginFailedMessage, ["ServerMessage"]));
                    return;
                }

                // Check for Account Lockout
                if (loginWithStartupData.SessionInfo.IsLockedOut)
                {
                    // Show account locked message
                    new AccountLockedViewModel(Workspace, loginWithStartupData.SessionInfo.LockoutTime).PushViewOnToWorkspace();
                    // Lockout pushes the locked-account screen onto this workspace instead of
                    // adding a validation error.
                    IsLoading = false;
                    return;
                }

                // Check for Authentication
                if (!loginWithStartupData.SessionInfo.IsAuthenticated)
                {
                    ValidationErrors.Add(new ValidationResult(AppStrings.LoginFailedMessage, ["ServerMessage"]));
                    return;
                }

                // Check we have at least 1 company in case something went wrong in the backend
                if (!loginWithStartupData.SessionInfo.Companies.Any())
                {
                    await AlertAsync(AppStrings.NoCompaniesLoginError);
                    return;
                }

                //Set session and cached cookies
                var sessionInfo = loginWithStartupData.SessionInfo;
                // Set ahead of the device branches, so it is already in place on every path below,
                // including the paths that finish later in a callback.
                AppContext.Current.SessionInfo = sessionInfo;
                if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
                {
                    _cookieService.SetDeviceIdCookie(AppContext.Current.UserSettings.DeviceId);
                }

                //Check Device Authentication requirements
                if (loginWithStartupData.SessionInfo.RequireDeviceAuthentication)
                {
                    //Check and trust if Device Id and Session Id are provided
                    if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
                    {
                        // A successful trust finishes login at once with the data it returns. A
                        // failed or null result falls through to code verification.
                        var trustedDeviceReult = await LoginRequests.TrustDevice();

                        if (trustedDeviceReult?.Success == true)
                        {
                            ContinueLogin(trustedDeviceReult.LoginWithStartupData);
                            return;
                        }
                    }

                    // Continues login only with non-null data. ProcessLoginRequest returns once
                    // the code is requested, so login finishes later in this callback, after
                    // loading has already been cleared.
                    var deviceVerificationViewModel = new DeviceVerificationViewModel(Workspace, lwsd =>
                    {
                        if (lwsd != null)
                        {
                            ContinueLogin(lwsd);
                        }
                    });
                    var (success, message) = await deviceVerificationViewModel.RequestVerificationCode();
                    if (!success)
                    {
                        ValidationErrors.Add(new ValidationResult(message, ["ServerMessage"]));
                        // Clearing the saved login ID stops the next BeginLogin from offering PIN
                        // login.
                        AppContext.Current.UserSettings.LoginID = string.Empty;
                    }
                    return;
                }
                else if (loginWithStartupData.SessionInfo.DeviceAuthenticationEnrolmentRequired)
                {
                    // LogoutAction dismisses the login modal and starts logout without awaiting
                    // it.
                    var enrolDeviceViewModel = new EnrolDeviceViewModel(Workspace, loginWithStartupData)
                    {
                        LogoutAction = () =>
                        {
                            DismissModalView();
                            _ = AppContext.Current.AuthenticationHelper.LogoutAsync(false, null);
                        },
                    };

                    // Null means the user went back or logged out of enrolment. A skip returns the
                    // original data and a verification returns new data, and both continue login.
                    var result = await enrolDeviceViewModel.StartEnrolmentAsync();
                    if (result == null)
                    {
                        AppContext.Current.UserSettings.LoginID = string.Empty;
                        return;
                    }
                    ContinueLogin(result);
                    return;
                }

                // Reached only when neither device authentication nor enrolment is required.
                await _registerDeviceService.RegisterDevice(true);

                ContinueLogin(loginWithStartupData);
            }
            catch (Exception ex)
            {
                // Unauthenticated User
                var exMessage = AppStrings.UnauthenticatedServerErrorMessage;
                // A MellatraWebException shows its own message, and any other exception shows the
                // generic unauthenticated text.
                if (ex is MellatraWebException webException)
                {
                    exMessage = webException.Message;
                }
                ValidationErrors.Add(new ValidationResult(exMessage, ["ServerMessage"]));
                AppContext.Current.UserSettings.LoginID = string.Empty;
            }
            finally
            {
                EndLoadingAnalytics();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Declared async void and called without awaiting. It updates startup data and the device
        /// cookie, broadcasts a successful LoginMessage, and awaits the modal dismissal. It then
        /// stores the session, fires the callback and records an email login event.
        /// </summary>
        private async void ContinueLogin(LoginWithStartupData loginWithStartupData)
        {
            AppContext.Current.StartUpDataHelper.StartupData = loginWithStartupData.StartupData; //Update StartupData in the AppContext.Current.StartUpDataHelper

            var deviceId = loginWithStartupData.SessionInfo.DeviceId;
            // Sets the cookie again, this time from the server session's device ID, after
            // ProcessLoginRequest may already have set it from local settings.
            if (deviceId != null)
            {
                _cookieService.SetDeviceIdCookie(deviceId.Value.ToString());
            }

            _messagingService.Send(new LoginMessage() { Success = true });
            await DismissModalViewAsync();
            HandleAuthenticatedLoginResult(loginWithStartupData.SessionInfo, InvokeCallback);
            SendAnalyticsEvent(new AnalyticsEvent() { Category = "login", Action = "email" });
        }

        private async Task<LoginWithStartupData> Login()
        {
            return await LoginRequests.Login(new LoginRequestParams(_userName, _password));
        }

        public void ResetPassword()
        {
            var viewModel = new ResetPasswordViewModel(CurrentWorkspace);
            viewModel.BeginResetPassword();
        }

        public void CreateAccount()
        {
            // The login modal is dismissed before trial sign-up starts.
            DismissModalView();

            var viewModel = new CreateUserAccountViewModel();
            viewModel.BeginCreateTrialAccount();
        }

        /// <summary>
        /// Every caller here passes null for titleText. On failure, the saved login ID is deleted
        /// and the form is presented without animation, so a rejected PIN falls back to
        /// credentials. On success, the session data is cast to LoginWithStartupData. This path
        /// sends no LoginMessage and leaves startup data unchanged.
        /// </summary>
        private async void LoginWithPin(string userName, string titleText)
        {
            var viewModel = new PinViewModel();

            var (success, sessionData) = await viewModel.BeginLoginWithPinAsync(userName, titleText);
            if (!success)
            {
                DeleteSavedUserName();
                PresentModalView(TransitionAnimation.None);
                return;
            }

            HandleAuthenticatedLoginResult(((LoginWithStartupData)sessionData).SessionInfo, InvokeCallback);
            SendAnalyticsEvent(new AnalyticsEvent() { Category = "login", Action = "pin" });
        }

        /// <summary>
        /// Clearing after the call makes the callback run at most once per Begin call.
        /// </summary>
        private void InvokeCallback()
        {
            if (_callback != null)
            {
                _callback();
                _callback = null;
            }
        }

        private void HandleAuthenticatedLoginResult(SessionInfo sessionInfo, Action callback)
        {
            AppContext.Current.SessionInfo = sessionInfo;
            callback?.Invoke();
        }

        private string GetSavedUserName()
        {
            return AppContext.Current.UserSettings.LoginID;
        }

        private void DeleteSavedUserName()
        {
            AppContext.Current.UserSettings.LoginID = string.Empty;
        }

        /// <summary>
        /// Returns false for any requestor other than this instance, so only this view model's own
        /// dismiss calls reach the base handling.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            // Programmatic VM requests are not allowed
            if (requestor != this)
            {
                return false;
            }

            return base.OnDismissViewRequested(requestor);
        }


    }
}
