/*
 * Restores a saved session at start-up or resume. ExtendSessionAsync pushes this loading screen
 * onto the main workspace, reads the stored session and login identifiers, and logs in with them.
 * A successful login may still need device work before start-up data is applied to AppContext:
 * trusting a known device, requesting a verification code, or enrolling. An authentication
 * rejection gives Failed, an unsupported app version is passed to messaging and gives Actioned,
 * and other errors let the user retry. FinishedActionAsync records the outcome and, once the view
 * has appeared, pops it and then opens the dashboard or clears in-app user settings.
 */
using JalneTia.Common.Application.Cookies.Interfaces;
using JalneTia.Common.Infrastructure.Network.Exceptions;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Network;
using Mellatra.Core.Infrastructure.Network.Models.Errors;
using Mellatra.Core.Infrastructure.SecureStorage;

namespace JalneTia;

public class StartUpLoadingViewModel : ViewModel
{
    private readonly ICookieService _cookieService;
    private readonly IMessagingService _messagingService;
    private readonly ISecureStorageService _secureStorageService;
    
    public bool IsViewAppeared { get; set; }
    public bool? IsAuthenticated { get; set; }

    protected override string GetScreenName()
    {
        return "Extend Session";
    }

    public StartUpLoadingViewModel(ICookieService cookieService, IMessagingService messagingService, ISecureStorageService secureStorageService)
    {
        _cookieService = cookieService;
        _messagingService = messagingService;
        _secureStorageService = secureStorageService;
    }

    public async Task<ExtendSessionResult> ExtendSessionAsync()
    {
        // The main workspace must be assigned before this view can be pushed onto it.
        Workspace = AppContext.Current.MainViewModel.Workspace;
        await PushViewOnToWorkspaceAsync(TransitionAnimation.None);
        return await DoLoginAsync();
    }

    private async Task<ExtendSessionResult> DoLoginAsync()
    {
        AppContext.Current.SessionTrackerHelper.Initialize();

        var sessionId = await _secureStorageService.GetAsync("SessionID");
        var loginId = await _secureStorageService.GetAsync("LoginID");

        // Both identifiers must be non-blank and parse as GUIDs. Otherwise the values are reported
        // through a SessionIdentifierException and the attempt fails without any login request.
        var validValues = !string.IsNullOrWhiteSpace(sessionId) && Guid.TryParse(sessionId, out _) &&
                          !string.IsNullOrWhiteSpace(loginId) && Guid.TryParse(loginId, out _);

        if (validValues)
            return await LoginWithSessionIdAsync(sessionId, loginId);

        ExceptionHelper.HandleException(new SessionIdentifierException(
            "SessionId or LoginId is not set on StartUpLoading", sessionId, loginId));

        await FinishedActionAsync(false);
        return ExtendSessionResult.Failed;

    }

    private async Task<ExtendSessionResult> LoginWithSessionIdAsync(string sessionId, string loginId)
    {
        // The device id cookie is set before the login request is made, and only when a device id
        // is stored.
        if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
        {
            _cookieService.SetDeviceIdCookie(AppContext.Current.UserSettings.DeviceId);
        }

        ServiceManager.StopwatchService.RecordEvent("LoginWithSessionId");
        var (loginWithStartupData, webException) = await LoginRequests.LoginWithSessionId(sessionId, loginId);
        ServiceManager.StopwatchService.RecordEvent("LoginWithSessionId complete");
        // Stays null when there is neither startup data nor an authentication error, which sends
        // control to the error handling below.
        bool? isAuthenticated = null;

        if (loginWithStartupData != null)
        {
            isAuthenticated = loginWithStartupData.SessionInfo.IsAuthenticated;
        }
        else if(webException != null && webException.Value.Reason == WebExceptionReason.AuthenticationError)
        {
            isAuthenticated = false;
        }

        if (isAuthenticated != null)
        {
            if (isAuthenticated.Value)
            {
                // An authenticated session is still reported as failed when the device step does
                // not complete.
                var deviceRegistrationSuccessful = await HandleRegisterDevice(loginWithStartupData);

                if (deviceRegistrationSuccessful == false)
                    isAuthenticated = false;
            }

            await FinishedActionAsync(isAuthenticated.Value);
            return isAuthenticated.Value ? ExtendSessionResult.Success : ExtendSessionResult.Failed;
        }

        // The start-up and resume load timers are cancelled because this attempt ends without a
        // definite login result.
        ServiceManager.Current.AnalyticsService.CancelLoadTime(AnalyticEventNames.AppStartTraceName);
        ServiceManager.Current.AnalyticsService.CancelLoadTime(AnalyticEventNames.AppResumeTraceName);

        // Matches only when an exception is present and its reason is an unsupported client
        // version.
        if (webException is { Reason: WebExceptionReason.UnsupportedClientAppVersion })
        {
            HandleUnsupportedClientAppVersion(webException.Value);
            return ExtendSessionResult.Actioned;
        }

        // A retry calls LoginWithSessionIdAsync again with the same identifiers, so the prompt can
        // repeat until the user declines or a definite result arrives.
        return await HandleGenericWebExceptionAsync(sessionId, loginId);
    }

    private void HandleUnsupportedClientAppVersion(WebExceptionWithReasonText reason)
    {
        var message = new PreconditionFailedNetworkMessage(new[]
        {
            new PreconditionFailedNetworkError
            {
                CustomData = reason.CustomData,
                Error = nameof(WebExceptionReason.UnsupportedClientAppVersion),
                Message = reason.ReasonText
            }
        });
        _messagingService.Send(message);
    }

    private async Task<ExtendSessionResult> HandleGenericWebExceptionAsync(string sessionId, string loginId)
    {
        // A true result retries the login; otherwise the attempt ends as Failed.
        if (await ConfirmAsync(null, AppStrings.GenericErrorMessage, AppStrings.Cancel,
                AppStrings.TryAgain, false))
        {
            return await LoginWithSessionIdAsync(sessionId, loginId);
        }
            
        await FinishedActionAsync(false);
        return ExtendSessionResult.Failed;
    }

    private async Task<bool> HandleRegisterDevice(LoginWithStartupData loginWithStartupData)
    {
        if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
        {
            _cookieService.SetDeviceIdCookie(AppContext.Current.UserSettings.DeviceId);
        }

        if (loginWithStartupData.SessionInfo.RequireDeviceAuthentication)
        {
            // Trusting the device is attempted only when a device id is stored. A null or
            // unsuccessful result falls through to code verification.
            if (!string.IsNullOrEmpty(AppContext.Current.UserSettings.DeviceId))
            {
                var result = await LoginRequests.TrustDevice();
                if (result is {Success: true})
                {
                    HandleAuthenticatedLoginResult(result.LoginWithStartupData);
                    return true;
                }
            }

            // The verification view reports through its callback. The task completes true only
            // when login data is supplied, and that data is applied first.
            var tcs = new TaskCompletionSource<bool>();
            var deviceVerificationViewModel = new DeviceVerificationViewModel(Workspace,
                lwsd =>
                {
                    if (lwsd != null)
                    {
                        HandleAuthenticatedLoginResult(lwsd);
                    }

                    tcs.SetResult(lwsd != null);
                });
            deviceVerificationViewModel.AllowBack = false;
            var (requestSuccess, requestResultMessage) = await deviceVerificationViewModel.RequestVerificationCode();
            // If no code could be requested, the server message is shown under the ServerMessage
            // key, the stored LoginID is cleared and the login fails.
            if (!requestSuccess)
            {
                ValidationErrors.Add(new ValidationResult(requestResultMessage, new[] {"ServerMessage"}));
                AppContext.Current.UserSettings.LoginID = string.Empty;
                return false;
            }

            return await tcs.Task;
        }
        else if (loginWithStartupData.SessionInfo.DeviceAuthenticationEnrolmentRequired)
        {
            var enrolDeviceViewModel = new EnrolDeviceViewModel(Workspace, loginWithStartupData)
            {
                AllowBack = false,
                LogoutAction = () =>
                {
                    DismissModalView(TransitionAnimation.None);
                    AppContext.Current.AuthenticationHelper.LogoutAsync(false);
                }
            };

            var enrolmentSuccessful = await enrolDeviceViewModel.StartEnrolmentWithCanSkipSnoozeCheckAsync();

            // A null enrolment result counts as failure and clears LoginID. Otherwise the login
            // data returned by enrolment is applied in place of the original.
            if (enrolmentSuccessful == null)
            {
                AppContext.Current.UserSettings.LoginID = string.Empty;
                return false;
            }

            HandleAuthenticatedLoginResult(enrolmentSuccessful);

            return true;
        }

        // No device step is needed, so the original login data is applied directly.
        HandleAuthenticatedLoginResult(loginWithStartupData);

        return true;
    }

    private void HandleAuthenticatedLoginResult(LoginWithStartupData loginWithStartupData)
    {
        AppContext.Current.StartUpDataHelper.StartupData = loginWithStartupData.StartupData;
        AppContext.Current.SessionInfo = loginWithStartupData.SessionInfo;
        // Runs after both values are assigned, so processing sees the new start-up data and
        // session info.
        AppContext.Current.StartUpDataHelper.ProcessStartUpData();
    }

    public async Task FinishedActionAsync(bool result)
    {
        IsAuthenticated = result;
        // Before the view has appeared, only the outcome is stored and no navigation takes place.
        if (!IsViewAppeared) return;

        PopViewFromWorkspace(TransitionAnimation.None);

        if (result)
        {
            await AppContext.Current.MainViewModel.NavigateToDashboardAfterLogin(false);
        }
        else
        {
            AppContext.Current.AuthenticationHelper.ClearInAppUserSettings();
        }
    }
}
