/*
 * Drives a PIN screen in two modes: a modal for setting or confirming a PIN, where Done simply
 * hands the typed PIN back, and a login screen pushed onto the main workspace, where Done sends
 * the PIN to the server and then runs device verification, device enrolment or device registration
 * before finishing. Both entry points store a callback that Cancel, Done and CompleteLogin report
 * to. BeginLoginWithPinAsync wraps that callback in a TaskCompletionSource, so its awaiting caller
 * resumes only when the callback fires. The _loggingIn flag makes Cancel and Done ignore calls
 * while a login request is running. Orientation is locked to portrait on show and unlocked by
 * Cancel and by the non-login branch of Done.
 */
using Microsoft.Maui.Graphics;
using System.Threading.Tasks;
using JalneTia.Common.Application.Cookies.Interfaces;
using JalneTia.Common.Application.Company.Models;
using Mellatra.Core.Application.Authentication.Interfaces;

namespace JalneTia;
public class PinViewModel : ViewModel
{
    readonly ICookieService _cookieService;
    readonly IRegisterDeviceService _registerDeviceService;

    /// <summary>
    /// Receives (true, pin) after setup or confirm, (true, LoginWithStartupData) after a successful
    /// login, and (false, null) from Cancel.
    /// </summary>
    System.Action<bool, object> _callback;
    string _userName;
    /// <summary>
    /// True only while the login branch of Done runs; the finally block resets it, so a rejected
    /// PIN lets the user try again.
    /// </summary>
    bool _loggingIn;
    /// <summary>
    /// Selects the server-login branch in Done and the logout in Cancel; BeginLoginWithPinAsync
    /// sets it to true.
    /// </summary>
    bool _isLogin;
    string _errorText;
    bool _errorTextVisible;
    bool _isPinIncorrect;

    public bool IsLogin
    {
        get { return _isLogin; }
        set { _isLogin = value; }
    }

    public string TitleText { get; private set; }
    public string CancelText { get; private set; }
    public string ErrorText
    {
        get { return _errorText; }
        set
        {
            // Clearing the error also clears IsPinIncorrect, while setting a non-empty error
            // leaves that flag alone; visibility is recomputed only when SetProperty reports a
            // change.
            if (string.IsNullOrEmpty(value))
                IsPinIncorrect = false;
            if (SetProperty(ref _errorText, value))
                ErrorTextVisible = !string.IsNullOrEmpty(value);
        }
    }
    public bool ErrorTextVisible
    {
        get { return _errorTextVisible; }
        set { SetProperty(ref _errorTextVisible, value); }
    }
    public bool IsPinIncorrect
    {
        get { return _isPinIncorrect; }
        set { SetProperty(ref _isPinIncorrect, value); }
    }

    #region Constructors

    public PinViewModel()
    {
        _cookieService = AppContext.GetService<ICookieService>();
        _registerDeviceService = AppContext.GetService<IRegisterDeviceService>();
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Setup and confirm only differ in the title; any mode other than EnterPin is treated as
    /// confirm. No cancel caption is shown here.
    /// </summary>
    public void BeginEnterPin(PinMode mode, System.Action<bool, object> callback)
    {
        if (mode == PinMode.EnterPin)
        {
            TitleText = AppStrings.SetupPinMessage;
            ScreenName = "Setup Pin";
        }
        else
        {
            TitleText = AppStrings.ConfirmPinMessage;
            ScreenName = "Confirm Pin";
        }
        CancelText = null;

        _callback = callback;

        ServiceManager.Current.DeviceService.LockOrientation(DeviceOrientation.Portrait);
        PresentModalView(TransitionAnimation.Slide);
    }

    public async Task<(bool, object)> BeginLoginWithPinAsync(string userName, string titleText)
    {
        TitleText = titleText;
        CancelText = AppStrings.ForgotPin;
        _isLogin = true;
        _userName = userName;

        // The task completes only when Cancel or CompleteLogin invokes the callback, so the caller
        // stays suspended across any number of wrong PINs.
        var tcs = new TaskCompletionSource<(bool, object)>();
        _callback = (result, loginWithStartupData) => tcs.SetResult((result, loginWithStartupData));

        Workspace = AppContext.Current.MainViewModel.Workspace; // this view will be shown on all workspaces before login

        ServiceManager.Current.DeviceService.LockOrientation(DeviceOrientation.Portrait);
        PushViewOnToWorkspace(TransitionAnimation.None);

        return await tcs.Task;
    }

    public void Cancel()
    {
        // A Cancel arriving mid-login is dropped so the view is not closed under a running
        // request.
        if (_loggingIn)
            return;

        ServiceManager.Current.DeviceService.UnlockOrientation();
        CloseView(TransitionAnimation.None);
        // Cancelling turns the PIN off and, in login mode, also starts a logout before reporting
        // failure.
        AppContext.Current.UserSettings.SetPinEnabled(false, false);
        if (_isLogin)
            AppContext.Current.AuthenticationHelper.LogoutAsync(true, null);
        _callback(false, null);
    }

    /// <summary>
    /// Returns true only when setup or confirm finishes or a login completes; every rejected or
    /// failed login step returns false and leaves the view open.
    /// </summary>
    public async Task<bool> Done(string pin)
    {
        if (_loggingIn)
            return false;

        if (_isLogin)
        {
            try
            {
                _loggingIn = true;

                ShowBusyIndicator(AppStrings.LoggingIn);
                var loginWithStartupData = await LoginRequests.LoginWithPin(_userName, pin);
                HideBusyIndicator();

                // A null login result fails without setting ErrorText; the busy indicator has
                // already been hidden.
                if (loginWithStartupData == null)
                    return false;

                if (!loginWithStartupData.SessionInfo.IsAuthenticated)
                {
                    // ErrorText is set before IsPinIncorrect because a non-empty error does not
                    // touch that flag, so both end up set.
                    ErrorText = AppStrings.IncorrectPin;
                    IsPinIncorrect = true;
                    EndLoadingAnalytics();
                    return false;
                }

                if (!loginWithStartupData.SessionInfo.Companies.Any())
                {
                    // The PIN was accepted here, so only the error text changes and IsPinIncorrect
                    // stays as it was.
                    ErrorText = AppStrings.NoCompaniesLoginError;
                    EndLoadingAnalytics();
                    return false;
                }

                // Session info must not be set earlier as infoservice isAuthenticated check might fail if not loaded
                AppContext.Current.SessionInfo = loginWithStartupData.SessionInfo;
                if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
                    _cookieService.SetDeviceIdCookie(AppContext.Current.UserSettings.DeviceId);

                // Three outcomes follow: device verification is required, enrolment is required,
                // or neither, in which case the device is registered and the login completes.
                if (loginWithStartupData.SessionInfo.RequireDeviceAuthentication)
                {
                    // With a stored device id, TrustDevice is tried first and, on success, skips
                    // code verification; a null or failed result falls through to the code
                    // request.
                    if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
                    {
                        var trustedDeviceResult = await LoginRequests.TrustDevice();
                        if (trustedDeviceResult != null && trustedDeviceResult.Success)
                            return CompleteLogin(trustedDeviceResult.LoginWithStartupData);
                    }

                    // The verification callback completes this task with true when it delivers
                    // login data, after running CompleteLogin, and with false otherwise; the task
                    // is awaited only if the code request succeeded.
                    var tcs = new TaskCompletionSource<bool>();
                    var (success, message) = await new DeviceVerificationViewModel(Workspace, (LoginWithStartupData lwsd) =>
                    {
                        tcs.SetResult(lwsd != null);
                        if (lwsd != null)
                            CompleteLogin(lwsd);
                    })
                    {
                        AllowBack = false,
                        PresentationStyle = Device.RuntimePlatform == "Android" ? ViewPresentationStyle.Workspace : ViewPresentationStyle.Modal
                    }.RequestVerificationCode();

                    if (!success)
                    {
                        // A failed code request surfaces its message under the "ServerMessage" key
                        // and fails the attempt.
                        ValidationErrors.Add(new ValidationResult(message, new[] { "ServerMessage" }));
                        return false;
                    }
                    return await tcs.Task;
                }
                else if (loginWithStartupData.SessionInfo.DeviceAuthenticationEnrolmentRequired)
                {
                    var enrolDeviceViewModel = new EnrolDeviceViewModel(Workspace, loginWithStartupData);

                    enrolDeviceViewModel.AllowBack = false;
                    enrolDeviceViewModel.LogoutAction = () =>
                    {
                        CloseView(TransitionAnimation.None);
                        AppContext.Current.AuthenticationHelper.LogoutAsync(false, null);
                    };
                    // As with verification, Android shows the view inside the workspace and other
                    // platforms show it modally.
                    enrolDeviceViewModel.PresentationStyle = Device.RuntimePlatform == "Android" ? ViewPresentationStyle.Workspace : ViewPresentationStyle.Modal;
                    var resultLoginWithStartupData = await enrolDeviceViewModel.StartEnrolmentWithCanSkipSnoozeCheckAsync();
                    if (resultLoginWithStartupData == null)
                    {
                        // A null enrolment result clears the stored LoginID and fails the attempt.
                        AppContext.Current.UserSettings.LoginID = string.Empty;
                        return false;
                    }

                    return CompleteLogin(resultLoginWithStartupData);
                }
                else
                {
                    await _registerDeviceService.RegisterDevice(true);
                    return CompleteLogin(loginWithStartupData);
                }
            }
            finally
            {
                // Runs on every exit, including the early returns, so _loggingIn never stays set.
                _loggingIn = false;
            }
        }

        // Setup and confirm modes do not check the PIN here; the callback receives it as typed.
        ServiceManager.Current.DeviceService.UnlockOrientation();
        await CloseViewAsync(TransitionAnimation.None);
        _callback(true, pin);
        return true;
    }

    /// <summary>
    /// Shared final step for all successful login paths; the cookie uses the server session's
    /// DeviceId rather than the stored setting, and invoking the callback completes the task
    /// awaited in BeginLoginWithPinAsync.
    /// </summary>
    private bool CompleteLogin(LoginWithStartupData loginWithStartupData)
    {
        AppContext.Current.StartUpDataHelper.StartupData = loginWithStartupData.StartupData;
        _cookieService.SetDeviceIdCookie(loginWithStartupData.SessionInfo.DeviceId.ToString());
        AppContext.Current.UserSettings.SetPinEnabled(true, true);
        CloseView(TransitionAnimation.None);
        EndLoadingAnalytics();
        if (_callback is not null)
            _callback?.Invoke(true, loginWithStartupData);

        return true;
    }

    #endregion Public Methods

    #region Protected Methods

    protected override bool OnDismissViewRequested(object requestor)
    {
        // this call can only originate from a back_button request (which we will ignore since it's a modal view)
        // and the requestor parameter for back_button is the ApplicationView (not the view model)
        if (requestor != this)
            return false;

        return base.OnDismissViewRequested(requestor);
    }

    #endregion Protected Methods
}
