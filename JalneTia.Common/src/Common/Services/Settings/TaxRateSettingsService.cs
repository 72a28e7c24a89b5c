using Microsoft.Extensions.DependencyInjection;

namespace JalneTia.Common.Services.Settings;

/// <summary>
/// Opens the new tax rate screen; the screen announces the rate it adds.
/// </summary>
public class TaxRateSettingsService : ITaxRateSettingsService
{
    private readonly IPageNavigationService _pageNavigationService;

    public TaxRateSettingsService(IPageNavigationService pageNavigationService)
    {
        _pageNavigationService = pageNavigationService;
    }

    public void AddNewTaxRate()
    {
        var viewModel = ActivatorUtilities.CreateInstance<NewTaxRateDetailViewModel>(AppContext.ServiceProvider);
        _pageNavigationService.ShowModalAsync(viewModel);
    }
}
