namespace JalneTia;

/// <summary>
/// Changes the mobile number used for device authentication: the new number is verified with a
/// texted code before it counts. UpdateAuthenticatedMobileNumber completes with true only after
/// a successful verification.
/// </summary>
public class ChangeMobileNumberViewModel : ViewModel
{
    private TaskCompletionSource<bool> _tcs;
    private string _newMobileNumber;

    [ValueRequired]
    [PhoneNumber]
    [Description(typeof(AppStrings), nameof(AppStrings.NewMobileNumber))]
    public string NewMobileNumber
    {
        get => _newMobileNumber;
        set => SetProperty(ref _newMobileNumber, value);
    }

    public string CurrentNumberText => string.Format(AppStrings.ChangeMobileNumberCurrentNumberText, AppContext.Current.StaffMember?.Mobile);

    public string CompanyCountryCode => AppContext.Current.StartUpDataHelper.StartupData.Country.Code;

    public async Task<bool> UpdateAuthenticatedMobileNumber()
    {
        _tcs = new TaskCompletionSource<bool>();
        await OpenViewAsync(TransitionAnimation.Slide);
        return await _tcs.Task;
    }

    public bool ValidateMobileNumber() => Validator.Validate(this);

    /// <summary>
    /// Sends a code to the new number and opens the code page; when the code is verified both
    /// pages close and the change is reported.
    /// </summary>
    public async Task SendCodeAsync()
    {
        var verification = new DeviceVerificationViewModel(Workspace, async loginWithStartupData =>
        {
            await CloseViewAsync(TransitionAnimation.None);
            _tcs?.TrySetResult(loginWithStartupData != null);
        })
        {
            VerificationType = VerificationType.MobileNumberVerification,
            VerificationPhoneNumber = NewMobileNumber
        };

        var (success, message) = await verification.RequestVerificationCode();
        if (!success && !string.IsNullOrEmpty(message))
        {
            ValidationErrors.Add(new ValidationResult(message, new[] { nameof(NewMobileNumber) }));
        }
    }

    public async Task GoBack()
    {
        await CloseViewAsync(TransitionAnimation.Slide);
        _tcs?.TrySetResult(false);
    }
}
