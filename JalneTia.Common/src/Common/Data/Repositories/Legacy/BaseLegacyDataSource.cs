/*
 * Gives legacy data sources a shared base in which every CRUD operation by default returns a
 * completed task holding an empty result and a not-supported error, so a subclass overrides only
 * the operations it serves. Subclasses send entity changes through the domain context and turn
 * failures into errors with HandleErrors. HandleErrors either maps a web exception reason to one
 * typed error or sorts the entities by validation and conflict state, and then reverts those
 * entities in the domain context.
 */
using Mellatra.Core.Data.Common;
using System.Linq.Expressions;
using Mellatra.Core.Data;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Errors.NetworkErrors;
using Mellatra.Core.Data.Repositories.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using JalneTia.Common.Data.Repositories.Legacy.Response;
using Mellatra.Core.Infrastructure;

namespace JalneTia.Common.Data.Repositories.Legacy
{
    public abstract class BaseLegacyDataSource<TData> : ILegacyDataSource<TData>
        where TData : class
    {
        /// <summary>
        /// Shared with subclasses: HandleErrors reverts entities through it, and SubmitChangesAsync
        /// sends changes through it.
        /// </summary>
        protected readonly IDomainContext _domainContext;
        protected readonly IObjectMapper _objectMapper;

        /// <summary>
        /// Used in each not-supported message; for example, an EntityName of "Invoice" makes
        /// DeleteAsync report "DeleteAsync not supported for Invoice".
        /// </summary>
        public abstract string EntityName { get; }

        protected BaseLegacyDataSource(IDomainContext domainContext, 
                                       IObjectMapper objectMapper)
        {
            _domainContext = domainContext;
            _objectMapper = objectMapper;
        }

        // Operations a data source does not support answer with one GenericError naming the
        // operation; subclasses override the ones they serve.
        public virtual Task<GetResponse<TData>> GetAsync<TRequest>(TRequest request) where TRequest : GetRequest
        {
            // The collection result is an empty array, while the single-entity responses below
            // carry null, so callers must read the error rather than the data.
            return Task.FromResult(new GetResponse<TData>(Array.Empty<TData>(), NotSupported(nameof(GetAsync))));
        }

        public virtual Task<GetByIdResponse<TData>> GetByIdAsync(GetByIdRequest<Guid> request)
        {
            return Task.FromResult(new GetByIdResponse<TData>(null, NotSupported(nameof(GetByIdAsync))));
        }

        public virtual Task<InsertResponse<TData>> InsertAsync(InsertRequest<TData> request)
        {
            return Task.FromResult(new InsertResponse<TData>(null, NotSupported(nameof(InsertAsync))));
        }

        public virtual Task<UpdateResponse<TData>> UpdateAsync(UpdateRequest<Guid, TData> request)
        {
            return Task.FromResult(new UpdateResponse<TData>(null, NotSupported(nameof(UpdateAsync))));
        }

        public virtual Task<DeleteResponse> DeleteAsync(DeleteRequest<Guid> request)
        {
            return Task.FromResult(new DeleteResponse(NotSupported(nameof(DeleteAsync))));
        }

        private IError[] NotSupported(string operation)
        {
            return new IError[] { new GenericError { ErrorMessage = $"{operation} not supported for {EntityName}" } };
        }

        public bool Validate(Entity entity)
        {
            // Delegates to the static Validator, so no instance state is involved.
            return Validator.Validate(entity);
        }

        protected IEnumerable<IError> HandleErrors(WebExceptionReason? exceptionReason, Entity[] entities)
        {
            // When a reason is present, the entities' own validation and conflict state is not
            // inspected, and the result is exactly one error; a reason not listed here yields a
            // GenericError.
            var errors = exceptionReason.HasValue
                ? new IError[] { 
                    exceptionReason switch
                    {
                        WebExceptionReason.Forbidden => new ForbiddenError(),
                        WebExceptionReason.AuthenticationError => new AuthenticationError(),
                        WebExceptionReason.NotFound => new NotFoundError(),
                        WebExceptionReason.ServerError => new ServerError(),
                        _ => new GenericError()
                    }
                }
                : HandleConflictEntities(entities.ToArray());

            // This runs on both paths, after the errors have been built into an array or list, so
            // the entities' ValidationErrors and EntityConflict have already been read by the time
            // they are reverted.
            _domainContext.RevertEntities(entities);
            return errors;
        }

        /// <summary>
        /// Reports a single category, in priority order: validation, delete conflict, update
        /// conflict, generic. For example, one entity with two validation errors plus another with
        /// a delete conflict gives two ValidationErrors, and the delete hook is not called. An
        /// empty array yields one GenericError.
        /// </summary>
        protected IEnumerable<IError> HandleConflictEntities(Entity[] entities)
        {
            var validationErrors = entities.Where(e => e.ValidationErrors.Any()).ToList();
            // An entity whose EntityConflict is null matches neither conflict list.
            var deleteConflictEntities = entities.Where(e => e.EntityConflict is { IsDeleted: true }).ToList();
            var updateConflictEntities = entities.Where(e => e.EntityConflict is { IsDeleted: false }).ToList();
            var errors = new List<IError>();

            if (validationErrors.Any())
            {
                var entityValidationErrors = validationErrors
                    .SelectMany(entity => entity.ValidationErrors);
                // Each validation result becomes its own ValidationError and keeps its member
                // names and message.
                errors.AddRange(entityValidationErrors
                                    .Select(error => new ValidationError(error.MemberNames, error.ErrorMessage)));
            }
            //handle delete conflicts
            else if (deleteConflictEntities.Any())
            {
                // The hook runs before the single DeleteConflictError is added, and only when no
                // entity had validation errors.
                HandleDeleteConflictEntities(deleteConflictEntities.ToArray());
                errors.Add(new DeleteConflictError());
            }
            //handle update conflicts
            else if (updateConflictEntities.Any())
            {
                errors.Add(new UpdateConflictError());
            }
            else
            {
                errors.Add(new GenericError());
            }
            return errors;
        }

        protected virtual Task<JalneTia.Common.Data.Repositories.Legacy.Response.SubmitChangesResponse> SubmitChangesAsync(
            Entity[] entities)
        {
            // Virtual so a subclass can change how changes are sent; by default, the domain
            // context performs the submit.
            return _domainContext.SubmitChangesAsync(entities);
        }

        /// <summary>
        /// Empty by default; subclasses may override it to act on the entities whose conflict is
        /// marked as deleted.
        /// </summary>
        protected virtual void HandleDeleteConflictEntities(Entity[] entities)
        {
        }
    }
}
