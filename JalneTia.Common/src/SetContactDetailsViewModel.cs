namespace JalneTia;

/// <summary>
/// Onboarding step after the logo: the address, email and phone shown on documents, kept on the
/// default document format, then the sample document.
/// </summary>
public class SetContactDetailsViewModel : ViewModel
{
    private readonly Action _completionCallback;
    private readonly DocumentFormatEntity _documentFormatEntity;
    private string _address;
    private string _email;
    private string _phone;

    public bool AbleToNavigateBack { get; private set; } = true;

    public string Address
    {
        get => _address;
        set => SetProperty(ref _address, value);
    }

    [EmailAddress]
    [Description(typeof(AppStrings), nameof(AppStrings.EmailAddress))]
    public string Email
    {
        get => _email;
        set => SetProperty(ref _email, value);
    }

    public string Phone
    {
        get => _phone;
        set => SetProperty(ref _phone, value);
    }

    public SetContactDetailsViewModel(Action completionCallback)
    {
        _completionCallback = completionCallback;

        var documentFormatId = AppContext.Current.StartUpDataHelper.StartupData.SystemOptions.DefaultDocumentFormatId;
        _documentFormatEntity = MellatraDomainContext.Default.DocumentFormats.FirstOrDefault(documentFormat => documentFormat.Id == documentFormatId);
        Address = _documentFormatEntity?.Address;
        Email = _documentFormatEntity?.Email ?? AppContext.Current.StaffMember?.Email;
        Phone = _documentFormatEntity?.PhoneNumber;
    }

    public void PresentView()
    {
        // As on the logo page, back is off only when this is the page onboarding was left on.
        AbleToNavigateBack = AppContext.Current.SessionInfo.LeftOutOnboardingPage != GetType();
        Workspace = AppContext.Current.MainViewModel.Workspace;

        PushViewOnToWorkspace(TransitionAnimation.None);
    }

    /// <summary>
    /// Resumed onboarding: a format that already has an address goes straight on to the sample
    /// document; otherwise this page is shown and remembered as the one left out.
    /// </summary>
    public void BeginSetContactDetails()
    {
        if (string.IsNullOrEmpty(_documentFormatEntity?.Address))
        {
            AppContext.Current.SessionInfo.LeftOutOnboardingPage = GetType();
            PresentView();
            return;
        }

        new DocumentCreatedViewModel(_completionCallback).BeginPresentingDocumentPreview();
    }

    public void GoBack()
    {
        if (_documentFormatEntity != null)
            MellatraDomainContext.Default.RevertEntity(_documentFormatEntity);
        PopViewFromWorkspace(TransitionAnimation.None);
    }

    public async Task BeginDocumentCreatedViewAsync()
    {
        if (!Validator.Validate(this) || !await Save())
            return;

        new DocumentCreatedViewModel(_completionCallback).BeginPresentingDocumentPreview();
    }

    private async Task<bool> Save()
    {
        if (_documentFormatEntity == null)
            return false;

        _documentFormatEntity.Address = Address;
        _documentFormatEntity.Email = Email;
        _documentFormatEntity.PhoneNumber = Phone;

        var result = await MellatraDomainContext.Default.SubmitChanges(new Entity[] { _documentFormatEntity });
        if (!result)
        {
            ValidationErrors.Add(new ValidationResult(AppStrings.GenericNetworkErrorMessage, new[] { "ServerMessage" }));
        }

        return result;
    }
}
