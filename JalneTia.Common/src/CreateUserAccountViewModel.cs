/*
 * Runs the trial sign-up form. LoadSignUpDataAsync fills the country and test-group lists and
 * picks a default country from the device region, and the Country setter picks a default state
 * from the device time zone. CreateTrial validates the attributed fields, gets an attestation
 * token once, and posts the body built by ConstructRequestBody. On success,
 * HandleAuthenticatedLoginResult stores the returned session and startup data, registers the
 * device, and subscribes OnCreateTrialFinished. That handler unsubscribes itself and navigates to
 * the dashboard once startup data arrives.
 */
using Mellatra.Core.Application.Authentication.Interfaces;
using Mellatra.Core.Infrastructure.AppAttestation;
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia;

public class CreateUserAccountViewModel : ViewModel
{
    private readonly ICookieService _cookieService;
    private readonly IRegisterDeviceService _registerDeviceService;
    private string _fullName;
    private string _companyName;
    private Country _country;
    private string _email;
    private string _password;
    private bool _acceptTermsAndPrivacy;
    private bool _showTermsAndPrivacyError;
    private bool _getEmailUpdatesAdviceOffers;
    private CountryState _state;
    private IEnumerable<Country> _countries;
    private string _deviceToken;
    private IEnumerable<TestGroup> _possibleTestifyTests;

    public string DeviceToken
    {
        get => _deviceToken;
        set => SetProperty(ref _deviceToken, value);
    }

    [ValueRequired]
    [Length(minimum: 2, maximum: 100)]
    [Description(typeof(AppStrings), nameof(AppStrings.FullName))]
    public string FullName
    {
        get => _fullName;
        set => SetProperty(ref _fullName, value);
    }

    [ValueRequired]
    [Length(minimum: 2, maximum: 35)]
    [Description(typeof(AppStrings), nameof(AppStrings.CompanyName))]
    public string CompanyName
    {
        get => _companyName;
        set => SetProperty(ref _companyName, value);
    }

    [ValueRequired]
    [Description(typeof(AppStrings), nameof(AppStrings.Country))]
    public Country Country
    {
        get => _country;
        set
        {
            // A new country reselects the state and raises the properties that depend on it. A
            // null country leaves State as it was.
            if (SetProperty(ref _country, value))
            {
                SetDefaultState(Country);
                RaisePropertyChanged(nameof(StateIsVisible));
                RaisePropertyChanged(nameof(IsGdprEnabled));
                RaisePropertyChanged(nameof(StateDescription));
            }
        }
    }

    public IEnumerable<Country> Countries
    {
        get => _countries;
        set => SetProperty(ref _countries, value);
    }

    public IEnumerable<TestGroup> PossibleTestifyTests
    {
        get => _possibleTestifyTests;
        set => SetProperty(ref _possibleTestifyTests, value);
    }

    [StateTerritoryValidator(nameof(Country))]
    public CountryState State
    {
        get => _state;
        set
        {
            if (SetProperty(ref _state, value))
                RaisePropertyChanged(nameof(IsGdprEnabled));
        }
    }

    /// <summary>
    /// Uses the country's own label for states, falling back to the generic State text.
    /// </summary>
    public string StateDescription => Country?.StateDescription ?? AppStrings.State;

    public bool StateIsVisible => Country?.HasStates ?? false;

    [ValueRequired]
    [EmailAddress]
    [Description(typeof(AppStrings), nameof(AppStrings.Email))]
    public string Email
    {
        get => _email;
        set => SetProperty(ref _email, value);
    }

    [ValueRequired]
    [Password]
    [Description(typeof(AppStrings), nameof(AppStrings.Password))]
    public string Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    [ValueRequired]
    [BooleanValidator(true)]
    public bool AcceptTermsAndPrivacy
    {
        get => _acceptTermsAndPrivacy;
        set => SetProperty(ref _acceptTermsAndPrivacy, value);
    }

    public bool GetEmailUpdatesAdviceOffers
    {
        get => _getEmailUpdatesAdviceOffers;
        set => SetProperty(ref _getEmailUpdatesAdviceOffers, value);
    }

    public bool ShowTermsAndPrivacyError
    {
        get => _showTermsAndPrivacyError;
        set => SetProperty(ref _showTermsAndPrivacyError, value);
    }

    /// <summary>
    /// Null country gives false. A country with states but none chosen gives false. With a chosen
    /// state, State.GdprOptIn decides. For a country without states, Country.GdprOptIn decides even
    /// if a State is set.
    /// </summary>
    public bool IsGdprEnabled => Country != null && (!Country.HasStates || State != null) ? Country.HasStates && State != null ? State.GdprOptIn : Country.GdprOptIn : false;

    public CreateUserAccountViewModel()
    {
        _cookieService = AppContext.GetService<ICookieService>();
        _registerDeviceService = AppContext.GetService<IRegisterDeviceService>();
    }

    public async void BeginCreateTrialAccount()
    {
        Workspace = AppContext.Current.MainViewModel.Workspace;
        PushViewOnToWorkspace(TransitionAnimation.Slide);
    }

    public async Task LoadSignUpDataAsync()
    {
        ShowBusyIndicator();

        // A null response or missing lists fall back to empty arrays, so bindings never see null.
        var signupData = await SystemRequests.GetSignUpData(LanguageHelper.CurrentLanguage);

        Countries = signupData?.SignupCountries?.ToArray() ?? Array.Empty<Country>();
        PossibleTestifyTests = signupData?.PossibleTestifyTests?.ToArray() ?? Array.Empty<TestGroup>();
        // Matches the device region name against Country.Code. With no match, Country is null and
        // the user must choose.
        Country = Countries?.FirstOrDefault(c => c.Code == System.Globalization.RegionInfo.CurrentRegion.Name);

        HideBusyIndicator();
    }

    private void SetDefaultState(Country country)
    {
        if (country == null)
            return;

        // Only a single state in the device time zone is auto-selected. Example: zero matches or
        // two states sharing the zone give null.
        var states = country.States.Where(c => c.TimeZone == ServiceManager.DeviceService.DeviceTimeZoneName).ToList();

        State = states.Count() == 1 ? states.First() : null;
    }

    public async void GoToNextStep()
    {
        await CreateTrial();
    }

    public async void OnCreateTrialFinished()
    {
        // Unsubscribes first so a later startup-data event doesn't navigate to the dashboard
        // again.
        AppContext.Current.StartUpDataHelper.OnStartDataReceived -= OnCreateTrialFinished;
        await AppContext.Current.MainViewModel.NavigateToDashboardAfterLogin(false);
    }

    public async Task CreateTrial()
    {
        // Set before validation so the terms error shows even when other fields also fail.
        ShowTermsAndPrivacyError = !AcceptTermsAndPrivacy;

        if (!Validator.Validate(this))
            return;

        _cookieService.ClearSessionIdCookie();

        try
        {
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();

            // The token is generated once and reused on later attempts from the same form.
            if (string.IsNullOrEmpty(DeviceToken))
            {
                DeviceToken = await AppContext.GetService<IAppAttestationService>().GenerateTokenAsync();
            }

            var result = await SystemRequests.CreateTrial(await ConstructRequestBody());

            // Null means no usable response, so a generic error is attached under the key
            // ServerMessage. A false Result attaches the server's own validation results.
            if (result == null)
            {
                ValidationErrors.Add(new ValidationResult(AppStrings.GenericNetworkErrorMessage, new[] { "ServerMessage" }));
            }
            else if (!result.Result)
            {
                foreach (var error in result.ValidationResults)
                {
                    ValidationErrors.Add(error);
                }
            }
            else
            {
                EndLoadingAnalytics();
                await HandleAuthenticatedLoginResult(result.LoginWithStartupData);
                // Analytics are sent only after the login result has been handled.
                SendAnalyticsEvent(new AnalyticsEvent { Category = "trial_start" });
            }
        }
        finally
        {
            // Hides the indicator on every path after it was shown, including exceptions. A
            // validation failure returns before it is shown.
            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
        }
    }

    private async Task HandleAuthenticatedLoginResult(LoginWithStartupData loginWithStartupData)
    {
        AppContext.Current.StartUpDataHelper.StartupData = loginWithStartupData.StartupData;
        AppContext.Current.SessionInfo = loginWithStartupData.SessionInfo;

        // The device is registered before the user is flagged as new. The handler is subscribed
        // before ProcessStartUpData is called so that a raise during processing is caught.
        await _registerDeviceService.RegisterDevice(true);

        AppContext.Current.SessionInfo.IsBrandNewUser = true;
        AppContext.Current.StartUpDataHelper.OnStartDataReceived += OnCreateTrialFinished;

        AppContext.Current.StartUpDataHelper.ProcessStartUpData();
    }

    private string GetPlatform()
    {
        // Android gives Android App. Otherwise a tablet gives iPad App and anything else gives iOS
        // App.
        if (Device.RuntimePlatform == "Android")
        {
            return "Android App";
        }

        return ServiceManager.DeviceService.DeviceType == DeviceType.Tablet ? "iPad App" : "iOS App";
    }

    private async Task<object> ConstructRequestBody()
    {
        var requestBody = new SignUpRequestParams
        {
            Email = Email,
            Username = Email,
            FullName = FullName,
            CountryId = Country.Id,
            CountryStateId = State?.Id,
            CompanyName = CompanyName,
            Password = Password,
            ClientUtcNow = DateTime.UtcNow,
            IANATimeZoneName = ServiceManager.DeviceService.DeviceTimeZoneName,
            Platform = GetPlatform(),
            DeviceInfo = ServiceManager.DeviceService.DeviceInfo,
            AcceptTermsOfUse = AcceptTermsAndPrivacy,
            SecureSignUpInfo = new SecureSignUpInfo
            {
                VerificationToken = DeviceToken
            }
        };

        // The opt-in is sent only when GDPR applies and the box is ticked. Otherwise the field is
        // null rather than false. Example: GDPR enabled but unticked gives null.
        requestBody.GetEmailUpdatesAdviceOffers = IsGdprEnabled && GetEmailUpdatesAdviceOffers ? GetEmailUpdatesAdviceOffers : null;

        // Attribution failures are reported in the background and don't block sign-up. The body is
        // then sent without referrer or tags.
        try
        {
            (var originalReferrer, var attributionTags) = await GetAttributionTags();
            requestBody.OriginalReferer = originalReferrer;
            requestBody.SignupAttributionTags = attributionTags;
        }
        catch (Exception ex) 
        {
            ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);
        }

        return requestBody;
    }

    private async Task<(string, List<SignupAttributionTag>)> GetAttributionTags()
    {
        var tagList = new List<SignupAttributionTag>();

        var referrerInfo = await ServiceManager.AnalyticsService.GetReferrerInfo();
        var originalReferrer = referrerInfo.Item1;
        var attributionTags = referrerInfo.Item2;

        // A null or empty tag list still returns an empty list, never null.
        if (attributionTags != null && attributionTags.Any())
        {
            tagList.AddRange(attributionTags);
        }

        return (originalReferrer, tagList);
    }

    public void GotoLoginView()
    {
        // Leaves the sign-up view without animation before starting login.
        PopViewFromWorkspace(TransitionAnimation.None);
        AppContext.Current.AuthenticationHelper.Login();
    }
}

/// <summary>
/// One attribution record attached to the sign-up body as SignupAttributionTags. Order and
/// VisitDate are carried as given from the analytics service.
/// </summary>
public class SignupAttributionTag
{
    public string LandingPageUrl { get; set; }
    public string RefererUrl { get; set; }
    public string Source { get; set; }
    public string Medium { get; set; }
    public string Campaign { get; set; }
    public string TagContent { get; set; }
    public int Order { get; set; }
    public DateTime? VisitDate { get; set; }
}
