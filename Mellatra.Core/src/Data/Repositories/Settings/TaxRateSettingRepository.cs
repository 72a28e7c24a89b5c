/*
 * Stores new tax rate settings by passing each insert request straight to the legacy data source
 * and returning that source's task unchanged, so the result and any failure come from the data
 * source.
 */
#nullable enable
using Mellatra.Core.Application.Settings.Models;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Settings.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Settings.Interfaces;

namespace Mellatra.Core.Data.Repositories.Settings;

public class TaxRateSettingRepository : ITaxRateSettingRepository
{
    private readonly ITaxRateSettingLegacyDataSource _taxRateSettingLegacyDataSource;

    public TaxRateSettingRepository(
        ITaxRateSettingLegacyDataSource taxRateSettingLegacyDataSource)
    {
        _taxRateSettingLegacyDataSource = taxRateSettingLegacyDataSource;
    }

    /// <summary>
    /// No checks are made here; the request, null or not, goes to the data source as it is.
    /// </summary>
    public Task<InsertResponse<TaxRateData>> InsertTaxRate(InsertRequest<TaxRateData> newTaxRate)
    {
        return _taxRateSettingLegacyDataSource.InsertAsync(newTaxRate);
    }
}
