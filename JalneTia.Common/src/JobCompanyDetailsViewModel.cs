/*
 * Shows the onboarding step that asks for the company's industry. BeginFillingJobCompanyDetails
 * checks the first company's IndustryId, and if it counts as empty, marks the session and presents
 * the view. Otherwise it calls the completion callback at once. GotoNextPageAsync validates and
 * saves the industry, updates cached data and analytics on success, and then passes the same
 * callback on to CompanySuppliersViewModel.
 */
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

namespace JalneTia;

public class JobCompanyDetailsViewModel : ViewModel
{
    private readonly IBusyIndicatorService _busyIndicatorService;
    private Action _completionCallback;
    private Industry _industry;

    public bool AbleToNavigateBack { get; private set; }

    [ValueRequired]
    [Description(typeof(AppStrings), nameof(AppStrings.Industry))]
    public Industry Industry
    {
        get => _industry;
        set => SetProperty(ref _industry, value);
    }

    public JobCompanyDetailsViewModel(Action completionCallback)
    {
        _completionCallback = completionCallback;
        _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();

        AbleToNavigateBack = true;
    }

    public void BeginFillingJobCompanyDetails()
    {
        // With no companies, companyInfo is null and the industry counts as empty.
        var companyInfo = AppContext.Current.SessionInfo.Companies.FirstOrDefault();

        if (IsIndustryIdEmpty(companyInfo?.IndustryId))
        {
            AppContext.Current.SessionInfo.IsBrandNewUser = true;
            AppContext.Current.SessionInfo.LeftOutOnboardingPage = GetType();
            PresentView();
        }
        else
        {
            _completionCallback?.Invoke();
        }
    }

    public bool IsIndustryIdEmpty(int? industryId)
    {
        // Null, 0 and 99 all count as empty. Example: IndustryId 99 still shows this view.
        return industryId == null || industryId == 0 || industryId == 99;
    }

    public void PresentView()
    {
        // Reached through BeginFillingJobCompanyDetails, LeftOutOnboardingPage was just set to
        // this type, so back navigation is off.
        AbleToNavigateBack = AppContext.Current.SessionInfo.LeftOutOnboardingPage != GetType();
        
        Workspace = AppContext.Current.MainViewModel.Workspace;
        PushViewOnToWorkspace(TransitionAnimation.None);
    }

    public void GoBack()
    {
        PopViewFromWorkspace(TransitionAnimation.None);
    }

    public async Task GotoNextPageAsync()
    {
        var success = await UpdateCompanyDetails();

        if (success)
        {
            await GoToCompanySuppliersViewAsync();
        }
    }

    private async Task GoToCompanySuppliersViewAsync()
    {
        var viewModel = new CompanySuppliersViewModel(_completionCallback);
        await viewModel.PresentView();
    }

    private async Task<bool> UpdateCompanyDetails()
    {
        var isValid = Validator.Validate(this);

        // An invalid form returns before the busy indicator is shown.
        if (isValid == false)
        {
            return false;
        }

        await _busyIndicatorService.ShowAsync();

        var problemOption = 3;
        var result = await SetAdditionalData(industryId: Industry.Id, problemOptionId: problemOption);

        if (result)
        {
            // The cached profile takes the same problem option only when the server call
            // succeeded.
            AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId = problemOption;
            EndLoadingAnalytics();
            ServiceManager.CaldeTraService.SetIndustryDimension(Industry.Id);
        }

        // Hidden on both outcomes, and the result decides whether the suppliers step follows.
        await _busyIndicatorService.HideAsync();

        return result;
    }
}
