/*
 * Stores tax rate settings through the shared legacy data source, overriding insertion and the
 * clean-up of delete conflicts. InsertAsync maps TaxRateData to one TaxRateEntity, adds it to the
 * TaxRates set and validates it. It then either reverts it and returns the validation errors, or
 * submits it and turns a failed submit into errors through HandleErrors.
 */
using System.Linq;
using JalneTia.Common.Data.Repositories.Legacy;
using JalneTia.Common.Data.Repositories.Legacy.Response;
using Mellatra.Core.Application.Settings.Models;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Settings.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Request;
using System.Threading.Tasks;

namespace JalneTia.Common.Data.Repositories.Settings
{
    public class TaxRateSettingLegacyDataSource : BaseLegacyDataSource<TaxRateData>, ITaxRateSettingLegacyDataSource
    {
        public TaxRateSettingLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper) : base(domainContext, objectMapper) {}

        public override string EntityName => "TaxRateEntity";

        public override async Task<InsertResponse<TaxRateData>> InsertAsync(InsertRequest<TaxRateData> request)
        {
            var entity = _objectMapper.Map<TaxRateData, TaxRateEntity>(request.Data);
            _domainContext.TaxRates.Add(entity);

            // The new rate is the only entity submitted, reverted or passed to HandleErrors.
            Entity[] modifiedEntities = new Entity[] { entity };

            if (!Validate(entity))
            {
                var validationErrors = entity.ValidationErrors.Select(error => new ValidationError(error.MemberNames, error.ErrorMessage)).ToArray();
                var response = new InsertResponse<TaxRateData>(data: null, errors: validationErrors);
                _domainContext.RevertEntities(modifiedEntities);
                return response;
            }

            SubmitChangesResponse submitChangesResponse = await SubmitChangesAsync(modifiedEntities);
            if (submitChangesResponse.Success)
            {
                // On success the caller's TaxRateData is returned unchanged rather than remapped
                // from the entity.
                return new InsertResponse<TaxRateData>(request.Data);
            }
            else
            {
                return new InsertResponse<TaxRateData>(data: null, errors: HandleErrors(submitChangesResponse.ExceptionReason ,modifiedEntities));
            }
        }

        protected override void HandleDeleteConflictEntities(Entity[] entities)
        {
            // Removes only TaxRateEntity instances in the array from the TaxRates set; entities of
            // any other type are skipped.
            _domainContext.TaxRates.RemoveAll(entities.OfType<TaxRateEntity>().ToArray());
        }
    }
}
