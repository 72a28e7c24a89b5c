/*
 * Runs the onboarding step that picks the company's industry and then hands off to the logo step.
 * The constructor stores the choice between quote and invoice in the company profile as
 * ProblemOptionId 1 or 2. BeginCreatingTemplate looks for a stored industry and shows this page
 * only when none is found. Otherwise it skips ahead, and submitting the page saves the industry
 * before moving on.
 */
namespace JalneTia;

public class CreateTemplateViewModel : ViewModel
{
    private TemplateTypes _templateTypes;
    private readonly Action _completionCallback;
    Industry _industry;
    int? _industryId;

    public bool AbleToNavigateBack { get; private set; }

    [ValueRequired]
    [Description(typeof(AppStrings), "Industry")]
    public Industry Industry
    {
        get { return _industry; }
        set
        {
            // Keeps _industryId in step without raising IndustryIdChanged, which only the
            // IndustryId setter raises.
            _industryId = value?.Id;
            SetProperty(ref _industry, value);
        }
    }

    public TemplateTypes TemplateTypes
    {
        get { return _templateTypes; }
        set { SetProperty(ref _templateTypes, value); }
    }

    public Action IndustryIdChanged;

    public int? IndustryId
    {
        get { return _industryId; }
        set
        {
            _industryId = value;
            IndustryIdChanged?.Invoke();
        }
    }

    public CreateTemplateViewModel(TemplateTypes types, Action completionCallback)
    {
        AbleToNavigateBack = true;
        _templateTypes = types;
        _completionCallback = completionCallback;
        AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId = types == TemplateTypes.Quote ? 1 : 2;
    }

    private void SetupIndustryId()
    {
        var company = AppContext.Current.SessionInfo.Companies.FirstOrDefault();
        // The first company's industry wins; the startup profile is used only when that one counts
        // as empty.
        IndustryId = company?.IndustryId;

        if (IsIndustryIdEmpty(IndustryId))
            IndustryId = AppContext.Current.StartUpDataHelper.StartupData?.CompanyProfile?.IndustryId;
    }

    public bool IsIndustryIdEmpty(int? industryId)
           => industryId is null or 0 or 99;

    public void PresentView()
    {
        AbleToNavigateBack = AppContext.Current.SessionInfo.LeftOutOnboardingPage != this.GetType();
        SetupIndustryId();
        Workspace = AppContext.Current.MainViewModel.Workspace;

        PushViewOnToWorkspace(TransitionAnimation.None);
    }

    public void BeginCreatingTemplate()
    {
        AbleToNavigateBack = false;
        SetupIndustryId();

        if (IsIndustryIdEmpty(IndustryId))
        {
            AppContext.Current.SessionInfo.LeftOutOnboardingPage = GetType();
            PresentView();
            return;
        }

        // skipCompletedPage true lets the logo step skip itself too when a logo already exists.
        GotoAddLogoView(true);
    }

    public void GoBack()
    {
        PopViewFromWorkspace(TransitionAnimation.None);
    }

    public async Task BeginGoToAddLogoViewAsync()
    {
        if (await UpdateCompanyDetails())
        {
            GotoAddLogoView(false);
        }
    }

    public void GotoAddLogoView(bool skipCompletedPage)
    {
        var viewModel = new AddLogoViewModel(_completionCallback);
        if (skipCompletedPage)
            viewModel.BeginAddingLogo();
        else
            viewModel.PresentView();
    }

    private async Task<bool> UpdateCompanyDetails()
    {
        if (!Validator.Validate(this))
            return false;

        try
        {
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();

            if (!await SetAdditionalData(Industry.Id))
                return false;

            AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.IndustryId = Industry.Id;
            EndLoadingAnalytics();
            ServiceManager.CaldeTraService.SetIndustryDimension(Industry.Id);
            return true;
        }
        finally
        {
            // Runs on every exit, including validation-free early returns and exceptions, so the
            // busy indicator never stays up.
            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
        }
    }
}
