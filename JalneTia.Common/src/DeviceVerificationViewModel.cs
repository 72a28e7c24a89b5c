/*
 * Drives the device or mobile-number verification screen. Requesting a code sends it to the phone,
 * records the number the server reports and opens the view. Submitting a code validates the input,
 * asks the server to verify it and, on success, stores the returned device id in user settings and
 * a cookie before handing the startup data to the callback. A server lockout on either path closes
 * this view if it is current and pushes an account-locked view. IsLoading and LoadingText follow
 * each request, and ValidationErrors carries server and code messages back to the view.
 */
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia;

public class DeviceVerificationViewModel : ViewModel
{
    private readonly ICookieService _cookieService;
    /// <summary>
    /// Receives the startup data after a successful verification, or null when the user backs out
    /// of device authentication; it may itself be null, hence the null-conditional invokes.
    /// </summary>
    private Action<LoginWithStartupData> _callback;
    private bool _isLoading;
    private string _loadingText;
    private string _verificationCode;
    private string _verificationPhoneNumber;
    private bool _codeHasBeenResent;

    public bool TurnOnDeviceAuthenticationForCompany { get; set; }

    public bool IsLoading
    {
        get => _isLoading;
        private set => SetProperty(ref _isLoading, value);
    }
    public string LoadingText
    {
        get => _loadingText;
        private set => SetProperty(ref _loadingText, value);
    }

    [ValueRequired]
    [Description(typeof(AppStrings), nameof(AppStrings.VerificationCode))]
    public string VerificationCode
    {
        get => _verificationCode;
        set => SetProperty(ref _verificationCode, value);
    }

    public string VerificationPhoneNumber
    {
        get => _verificationPhoneNumber;
        set
        {
            SetProperty(ref _verificationPhoneNumber, value);
            // The title embeds the phone number, so it is re-raised whenever the number changes.
            RaisePropertyChanged(nameof(PhoneNumberVerificationTitle));
        }
    }
    public bool CodeHasBeenResent
    {
        get => _codeHasBeenResent;
        private set
        {
            SetProperty(ref _codeHasBeenResent, value);
            // Switching between the sent and sent-again wording also changes the title.
            RaisePropertyChanged(nameof(PhoneNumberVerificationTitle));
        }
    }

    private bool _allowBack = true;
    public bool AllowBack
    {
        get => _allowBack;
        set => SetProperty(ref _allowBack, value);
    }

    /// <summary>
    /// Example: after a successful resend, the sent-again format string receives
    /// VerificationPhoneNumber as its only argument.
    /// </summary>
    public string PhoneNumberVerificationTitle => string.Format(CodeHasBeenResent ? AppStrings.SentAgainCodeTitle : AppStrings.SentCodeTitle, VerificationPhoneNumber);

    public VerificationType VerificationType { get; set; } = VerificationType.DeviceAuthentication;

    public DeviceVerificationViewModel(IWorkspace workspace, Action<LoginWithStartupData> callback) : base(workspace)
    {
        _cookieService = AppContext.GetService<ICookieService>();
        _callback = callback;
    }

    public async Task SubmitVerificationCodeAsync()
    {
        // Returns without any request when attribute validation fails, for instance when the
        // ValueRequired VerificationCode is empty.
        if (!Validator.Validate(this))
        {
            return;
        }

        LoadingText = AppStrings.VerifyingCodeLoadingText;
        IsLoading = true;

        var verificationResult = await LoginRequests.VerifyDeviceAuthenticationCode(VerificationCode, VerificationType, TurnOnDeviceAuthenticationForCompany);
        // A null result counts as a server error, a lockout navigates away, and any other failure
        // flags the code field as expired or incorrect; each path clears IsLoading before
        // returning.
        if (verificationResult == null || !verificationResult.Success)
        {
            if (verificationResult == null)
            {
                ValidationErrors.Add(new ValidationResult(AppStrings.ServerErrorMessage, new[] { "ServerMessage" }));
                IsLoading = false;

                return;
            }

            if (verificationResult.IsLockedOut)
            {
                await NavigateToAccountLockedViewAsync(verificationResult.LockoutTime);
                IsLoading = false;

                return;
            }

            ValidationErrors.Add(new ValidationResult(verificationResult.CodeExpired ? AppStrings.ExpiredCodeErrorText : AppStrings.IncorrectCodeErrorText, new[] { "VerificationCode" }));
            IsLoading = false;

            return;
        }

        // The device id from the returned session is saved both to user settings and as a cookie
        // before either success path runs.
        AppContext.Current.UserSettings.DeviceId = verificationResult.LoginWithStartupData.SessionInfo.DeviceId.ToString();
        _cookieService.SetDeviceIdCookie(AppContext.Current.UserSettings.DeviceId);

        // Mobile-number enrolment first shows a success view, and only when its continuation runs
        // is this view dismissed or closed and the callback invoked; device authentication
        // dismisses a modal presentation at once and calls back immediately.
        if (VerificationType == VerificationType.MobileNumberVerification)
        {
            await new EnrolmentSuccessViewModel(Workspace, VerificationPhoneNumber, async () =>
            {
                if (PresentationStyle == ViewPresentationStyle.Modal)
                    await DismissModalViewAsync();
                else
                    await CloseViewAsync(TransitionAnimation.None);

                _callback?.Invoke(verificationResult.LoginWithStartupData);
            }).PushViewOnToWorkspaceAsync();

            IsLoading = false;
        }
        else
        {
            IsLoading = false;

            if (PresentationStyle == ViewPresentationStyle.Modal)
                await DismissModalViewAsync();

            _callback?.Invoke(verificationResult.LoginWithStartupData);
        }
    }

    /// <summary>
    /// Opens this view only when the code was sent; the tuple is passed back unchanged, with a null
    /// message on success or lockout.
    /// </summary>
    public async Task<(bool Success, string Message)> RequestVerificationCode()
    {
        var requestCodeResult = await DoRequestVerificationCode();

        if (requestCodeResult.Item1)
            await OpenViewAsync();

        return requestCodeResult;
    }

    private async Task<(bool, string)> DoRequestVerificationCode()
    {
        IsLoading = true;
        // Only mobile-number verification sends the entered number; device authentication sends
        // null.
        var result = await LoginRequests.SendVerificationCodeToPhone(VerificationType == VerificationType.MobileNumberVerification ? VerificationPhoneNumber : null);

        if (result == null)
        {
            IsLoading = false;
            return (false, AppStrings.NetworkErrorMessage);
        }

        if (result.IsLockedOut)
        {
            await NavigateToAccountLockedViewAsync(result.LockoutTime);
            IsLoading = false;
            return (false, null);
        }

        // The number reported by the server replaces the local one, which also refreshes the
        // title.
        VerificationPhoneNumber = result.MobilePhoneNumber;
        IsLoading = false;
        return (true, null);
    }

    /// <summary>
    /// Can be overridden; this view is closed without animation only when it is the workspace's
    /// current view, then the locked view is pushed.
    /// </summary>
    protected virtual async Task NavigateToAccountLockedViewAsync(int lockoutTime)
    {
        if (Workspace.CurrentView == View)
            await CloseViewAsync(TransitionAnimation.None);

        await new AccountLockedViewModel(Workspace, lockoutTime).PushViewOnToWorkspaceAsync();
    }

    public async Task GoBackAsync()
    {
        await CloseViewAsync();

        // Only device authentication reports the cancellation to the callback, passing null
        // startup data.
        if (VerificationType == VerificationType.DeviceAuthentication)
        {
            _callback?.Invoke(null);
        }
    }

    public async Task ResendCodeAsync()
    {
        LoadingText = AppStrings.ResendingCodeLoadingText;
        // Old errors are cleared first so a failed resend shows only its own message; on success
        // CodeHasBeenResent becomes true and the title switches to the sent-again wording.
        ValidationErrors.Clear();
        var (success, message) = await DoRequestVerificationCode();

        if (!success)
            ValidationErrors.Add(new ValidationResult(message, new[] { "ServerMessage" }));

        CodeHasBeenResent = success;
    }
}
