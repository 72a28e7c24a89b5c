/*
 * Adapts the base device verification flow for the two-factor code page. The lockout hook is
 * overridden to format a message and set IsDisabled rather than navigate away. SentToNumberText
 * mirrors PhoneNumberVerificationTitle.
 */
namespace JalneTia;

/// <summary>
/// The two-factor code page: the device verification flow, with the lockout shown on this page
/// (IsDisabled) instead of on a separate locked screen.
/// </summary>
public class AuthenticateCodeViewModel : DeviceVerificationViewModel
{
    private bool _isDisabled;
    private string _lockoutMessageText;

    public AuthenticateCodeViewModel(IWorkspace workspace, Action<LoginWithStartupData> callback) : base(workspace, callback)
    {
        // SentToNumberText has no backing field, so bindings to it refresh only because a title
        // change is announced again under this name.
        PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == nameof(PhoneNumberVerificationTitle))
                RaisePropertyChanged(nameof(SentToNumberText));
        };
    }

    public bool IsDisabled
    {
        get => _isDisabled;
        private set => SetProperty(ref _isDisabled, value);
    }

    public string LockoutMessageText
    {
        get => _lockoutMessageText;
        private set => SetProperty(ref _lockoutMessageText, value);
    }

    public string SentToNumberText => PhoneNumberVerificationTitle;

    protected override Task NavigateToAccountLockedViewAsync(int lockoutTime)
    {
        // The lockout time from the base flow is inserted into the localized message format.
        LockoutMessageText = string.Format(AppStrings.DisabledVerificationMessage, lockoutTime);
        IsDisabled = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// These async void wrappers let the view call the base Task methods as plain parameterless
    /// actions.
    /// </summary>
    public async void SubmitVerificationCode() => await SubmitVerificationCodeAsync();

    public async void ResendCode() => await ResendCodeAsync();

    public async void GoBack() => await GoBackAsync();

    public async void ContactSupport() => await ContactSupportAsync();

    public Task ContactSupportAsync() => AppContext.GetService<ISupportService>().GoToArticleAsync("360021619113");
}
