/*
 * Drives the device-authentication enrolment screen. StartEnrolmentAsync opens the view and
 * returns a task that stays pending until one of the screen's exits completes the shared
 * completion source. Going back or logging out completes it with null, and skipping completes it
 * with the login data given to the constructor. A finished phone verification completes it with
 * the data from DeviceVerificationViewModel. The snooze check reads the skip time that
 * SkipForNowAsync saves in shared preferences, so a recent skip returns without showing the
 * screen. Several computed properties read the constructor's login data, so it must not be null.
 */
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace JalneTia;

public class EnrolDeviceViewModel : ViewModel
{
    private readonly ISharedPreferencesService _sharedPreferencesService;

    public bool TurnOnDeviceAuthenticationForCompany { get; set; }
    public bool CanLogout => LogoutAction != null;

    /// <summary>
    /// Created anew by each StartEnrolmentAsync call. The null-conditional calls make completion a
    /// no-op if the view was never started that way. TrySetResult means only the first exit decides
    /// the result.
    /// </summary>
    private TaskCompletionSource<LoginWithStartupData> _tcs;
    private LoginWithStartupData _loginWithStartupData;
    public Action LogoutAction;

    [ValueRequired]
    [PhoneNumber]
    [Description(typeof(AppStrings), "MobileNumber")]
    public string MobileNumber
    {
        get => _mobileNumber;
        set => SetProperty(ref _mobileNumber, value, nameof(MobileNumber));
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value, nameof(IsLoading));
    }

    public bool AllowBack { get => _allowBack; set => SetProperty(ref _allowBack, value, nameof(AllowBack)); }

    public bool AllowSkip
    {
        get => _allowSkip;
        set
        {
            SetProperty(ref _allowSkip, value, nameof(AllowSkip));
            // CanSkip is computed from AllowSkip, so bindings to CanSkip must be notified
            // separately.
            RaisePropertyChanged(nameof(CanSkip));
        }
    }

    /// <summary>
    /// The server session flag and the local AllowSkip must both be true. For example, a server
    /// flag of false hides skipping whatever AllowSkip holds.
    /// </summary>
    public bool CanSkip => _loginWithStartupData.SessionInfo.AllowSkipDeviceAuthenticationEnrolment && AllowSkip;

    /// <summary>
    /// Reads only the first company, and First throws if Companies is empty. A value of 3 gives the
    /// many-days text formatted with 3, and 1 gives the one-day text. Null, 0 and negative values
    /// fall back to the plain label.
    /// </summary>
    public string SkipForNowLabel => _loginWithStartupData.SessionInfo.Companies.First().DaysUntilDeviceAuthenticationEnforced switch
    {
        null => AppStrings.SkipForNow,
        1 => AppStrings.SkipForNowWithOneDayLeft,
        < 1 => AppStrings.SkipForNow,
        _ => string.Format(AppStrings.SkipForNowWithMoreThanOneDayLeft, _loginWithStartupData.SessionInfo.Companies.First().DaysUntilDeviceAuthenticationEnforced)
    };

    public string CompanyCountryCode => _loginWithStartupData.StartupData.Country.Code;

    /// <summary>
    /// Mobile number of the staff member whose LoginId matches the session's LoginId, or null when
    /// no staff member matches.
    /// </summary>
    public string DefaultPhoneNumber => _loginWithStartupData.StartupData.StaffMembers.FirstOrDefault(s => s.LoginId == _loginWithStartupData.SessionInfo.LoginId)?.Mobile;

    private string _mobileNumber;
    private bool _isLoading;
    private bool _allowBack = true;
    private bool _allowSkip = true;

    public EnrolDeviceViewModel(IWorkspace workspace, LoginWithStartupData loginWithStartupData)
        : base(workspace)
    {
        _sharedPreferencesService = AppContext.GetService<ISharedPreferencesService>();
        _loginWithStartupData = loginWithStartupData;
    }

    public async Task GoBackAsync()
    {
        await CloseViewAsync(TransitionAnimation.Slide);
        _tcs?.TrySetResult(null);
    }

    public async Task ValidateMobileNumberAsync()
    {
        if (!Validator.Validate(this))
        {
            return;
        }

        IsLoading = true;

        // Reached only after attribute validation passes. A null reply is treated as a server
        // failure and reported under the ServerMessage key rather than against the field.
        var deviceVerificationResult = await LoginRequests.SendVerificationCodeToPhone(MobileNumber);

        if (deviceVerificationResult == null)
        {
            ValidationErrors.Add(new ValidationResult(AppStrings.ServerErrorMessage, ["ServerMessage"]));
            IsLoading = false;
            return;
        }

        if (deviceVerificationResult.IsMobilePhoneNumberBlacklisted)
        {
            // Keyed to MobileNumber so the error is tied to the phone input rather than shown as a
            // general server message.
            ValidationErrors.Add(new ValidationResult(AppStrings.PhoneNumberBlacklisted,[nameof(MobileNumber)]));
            IsLoading = false;
            return;
        }
        // Runs when verification finishes. It first removes this screen the way it was shown:
        // dismissed if modal, otherwise closed without animation. It then completes the enrolment
        // task with the verified login data.
        await new DeviceVerificationViewModel(Workspace, async loginWithStartupData =>
        {
            if (PresentationStyle == ViewPresentationStyle.Modal)
            {
                await DismissModalViewAsync(TransitionAnimation.Slide);
            }
            else
            {
                await CloseViewAsync(TransitionAnimation.None);
            }
            _tcs?.TrySetResult(loginWithStartupData);
        })
        {
            VerificationType = VerificationType.MobileNumberVerification,
            VerificationPhoneNumber = MobileNumber,
            TurnOnDeviceAuthenticationForCompany = TurnOnDeviceAuthenticationForCompany
        }.PushViewOnToWorkspaceAsync(TransitionAnimation.Slide);
        // Cleared only after the push has been awaited, so loading stays on while the verification
        // screen opens.
        IsLoading = false;
    }

    public async Task LogoutAsync()
    {
        await CloseViewAsync(TransitionAnimation.Slide);
        _tcs?.TrySetResult(null);
        // The enrolment task is completed with null before the logout action runs, so the awaiting
        // caller sees an abandoned enrolment.
        LogoutAction?.Invoke();
    }

    /// <summary>
    /// Starts the enrolment process with the Workspace
    /// </summary>
    /// <returns>The LoginWithStartupData if the enrolment is completed</returns>
    public async Task<LoginWithStartupData> StartEnrolmentAsync()
    {
        _tcs = new TaskCompletionSource<LoginWithStartupData>();
        await OpenViewAsync(TransitionAnimation.Slide);
        return await _tcs.Task;
    }

    /// <summary>
    /// Will not start the enrolment process if the user has snoozed it and it has not expired
    /// </summary>
    /// <returns>The LoginWithStartupData if the enrolment has been snoozed and return the current LoginWithStartupData or else returns the LoginWithStartupData from StartEnrolmentAsync</returns>
    public async Task<LoginWithStartupData> StartEnrolmentWithCanSkipSnoozeCheckAsync()
    {
        if (IsEnrolmentSnoozedAndCanSkip())
        {
            return _loginWithStartupData;
        }
        return await StartEnrolmentAsync();
    }

    /// <summary>
    /// You can only call this when the user's company has AllowSkipAuthenticationEnrolment turned on
    /// </summary>
    public async Task SkipForNowAsync()
    {
        // Stores local time under the same key that IsEnrolmentSnoozedAndCanSkip reads and
        // compares against DateTime.Now.
        _sharedPreferencesService.SetDateTime("TwoFactorAuthenticationEnrolmentSkipped", DateTime.Now);
        await CloseViewAsync(TransitionAnimation.Slide);
        // Completes with the unchanged login data, so the caller carries on as if enrolment had
        // finished.
        _tcs?.TrySetResult(_loginWithStartupData);
    }

    /// <summary>
    /// During the skip window(1 day) return true
    /// </summary>
    private bool IsEnrolmentSnoozedAndCanSkip()
    {
        if (!CanSkip)
        {
            return false;
        }

        // Null when no skip has been saved. Example: skipped at 09:00 and checked at 08:59 the
        // next day gives about 0.999 days, so this returns true. At 09:00 or later the difference
        // reaches 1 and it returns false.
        var lastSkipDate = _sharedPreferencesService.GetDateTime("TwoFactorAuthenticationEnrolmentSkipped");

        if (lastSkipDate != null)
        {
            DateTime currentTime = DateTime.Now;
            TimeSpan timeDifference = currentTime - lastSkipDate.Value;

            return timeDifference.TotalDays < 1;
        }
        return false;
    }
}
