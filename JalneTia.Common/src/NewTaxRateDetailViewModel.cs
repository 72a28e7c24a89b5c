/*
 * Creates a new tax rate. The constructor assigns a fresh Id. Save validates the form, inserts the
 * record through the repository behind a busy indicator, and copies any returned errors into
 * ValidationErrors. Only when there are no errors does it close the modal and broadcast a
 * TaxRateAddedMessage carrying the new Id.
 */
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using Mellatra.Core.Application.Settings.Models;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Settings.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using JalneTia.Common.Framework.Helpers;


namespace JalneTia;

public class NewTaxRateDetailViewModel : BaseTaxRateDetailViewModel
{
    public NewTaxRateDetailViewModel(ITaxRateSettingRepository taxRateSettingRepository,
        IPageNavigationService pageNavigationService, IMessagingService messagingService,
        IBusyIndicatorService busyIndicatorService) : base(taxRateSettingRepository, pageNavigationService,
        messagingService, busyIndicatorService)
    {
        // The Id is fixed at construction, so the inserted record and the later message refer to
        // the same value.
        Id = Guid.NewGuid();
    }

    protected override async Task Save()
    {
        if (!Validate()) return;

        await _busyIndicatorService.ShowAsync(AppStrings.TaxRateSavingMessage);

        var createTaxRateResponse = await _taxRateSettingRepository.InsertTaxRate(
            new InsertRequest<TaxRateData>
            {
                Data = new TaxRateData
                {
                    Id = Id,
                    Description = Description,
                    Rate = Rate,
                    IsArchived = false
                }
            }
        );

        await _busyIndicatorService.HideAsync();

        // Server errors are shown on the form and keep the modal open; only an insert with no
        // errors dismisses the view and notifies listeners.
        ErrorExtension.SetValidationResults(createTaxRateResponse.Errors, ValidationErrors);
        if (createTaxRateResponse.Errors.Any())
            return;

        DismissView();

        _messagingService.Send(new TaxRateAddedMessage { TaxRateId = Id });
    }
}
