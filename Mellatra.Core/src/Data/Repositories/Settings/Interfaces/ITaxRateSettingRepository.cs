/*
 * Settings repository whose only operation inserts a tax rate and returns it in an insert
 * response.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.Settings.Models;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;

namespace Mellatra.Core.Data.Repositories.Settings.Interfaces;

public interface ITaxRateSettingRepository
{
    Task<InsertResponse<TaxRateData>> InsertTaxRate(InsertRequest<TaxRateData> newTaxRate);
}
