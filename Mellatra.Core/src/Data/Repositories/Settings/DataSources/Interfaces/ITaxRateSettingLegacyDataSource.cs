/*
 * Adds no members; it names ILegacyDataSource over TaxRateData as a distinct type.
 */
using Mellatra.Core.Application.Settings.Models;
using Mellatra.Core.Data.Repositories.Common.Interfaces;

namespace Mellatra.Core.Data.Repositories.Settings.DataSources.Interfaces;

public interface ITaxRateSettingLegacyDataSource : ILegacyDataSource<TaxRateData>;
