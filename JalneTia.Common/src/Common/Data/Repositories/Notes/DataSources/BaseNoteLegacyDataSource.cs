/*
 * Implements note create, read, update and delete over a domain context's entity sets, with
 * subclasses choosing the concrete note and attachment entity types and their sets. Writes map
 * NoteData onto entities and change their state. They then ask the subclass for the note plus its
 * changed related entities and pass that array to the inherited SubmitChangesAsync. A failed
 * submit is turned into errors by HandleErrors with the same array. Reads look up entities in the
 * note set and map them back to NoteData, while HandleDeleteConflictEntities drops conflicting
 * note and attachment entities from both sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Notes.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Notes.Request;
using JalneTia.Common.Data.Repositories.Legacy;
using DeleteResponse = Mellatra.Core.Data.Repositories.Common.Response.DeleteResponse;
using GetByIdResponse = Mellatra.Core.Data.Repositories.Common.Response.GetByIdResponse<Mellatra.Core.Application.Notes.Models.NoteData>;
using GetResponse = Mellatra.Core.Data.Repositories.Common.Response.GetResponse<Mellatra.Core.Application.Notes.Models.NoteData>;
using InsertResponse = Mellatra.Core.Data.Repositories.Common.Response.InsertResponse<Mellatra.Core.Application.Notes.Models.NoteData>;
using UpdateResponse = Mellatra.Core.Data.Repositories.Common.Response.UpdateResponse<Mellatra.Core.Application.Notes.Models.NoteData>;
namespace JalneTia.Common.Data.Repositories.Notes.DataSources
{
    public abstract class BaseNoteLegacyDataSource<TNoteEntity, TNoteAttachmentEntity> : BaseLegacyDataSource<NoteData>
        where TNoteEntity : BaseNoteEntity, new() where TNoteAttachmentEntity : Entity, new()
    {
        protected BaseNoteLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper) : base(domainContext, objectMapper) { }
        protected abstract DomainContext.EntitySet<TNoteEntity> GetNoteEntitySet();
        protected abstract DomainContext.EntitySet<TNoteAttachmentEntity> GetNoteAttachmentEntitySet();
        /// <summary>
        /// Returns the entities that one note operation submits, reverts or hands to error
        /// handling; every caller invokes it only after the note's state has been changed.
        /// </summary>
        protected abstract Entity[] GetModifiedNoteAndRelatedEntities(TNoteEntity noteEntity);

        public override async Task<InsertResponse> InsertAsync(InsertRequest<NoteData> request)
        {
            var entity = _objectMapper.Map<NoteData, TNoteEntity>(request.Data);
            GetNoteEntitySet().Add(entity);
            // Attachments come from the same request and go into their own set; an empty
            // FileAttachments array adds none.
            var attachmentEntities = _objectMapper.Map<FileAttachmentData[], TNoteAttachmentEntity[]>(request.Data.FileAttachments);
            GetNoteAttachmentEntitySet().AddAll(attachmentEntities);
            // States are set before GetModifiedNoteAndRelatedEntities runs, so the note and each
            // attachment are already marked Added when the subclass gathers them.
            entity.EntityState = EntityState.Added;

            foreach (var attachment in attachmentEntities)
            { 
                attachment.EntityState = EntityState.Added;
            }

            Entity[] modifiedEntities = GetModifiedNoteAndRelatedEntities(entity);

            // Only the note entity is validated; on failure all gathered entities are reverted and
            // the validation errors are returned, with nothing submitted.
            if (!Validate(entity))
            {
                var validationErrors = entity.ValidationErrors.Select(error => new ValidationError(error.MemberNames, error.ErrorMessage)).ToArray();
                var response = new InsertResponse(data: null, errors: validationErrors);
                _domainContext.RevertEntities(modifiedEntities);
                return response;
            }

            var submitChangesResponse = await SubmitChangesAsync(modifiedEntities);
            if (submitChangesResponse.Success)
            {
                // Success returns the request's NoteData as given, not data remapped from the
                // entity.
                return new InsertResponse(request.Data);
            }
            else
            {
                return new InsertResponse(data: null, errors: HandleErrors(submitChangesResponse.ExceptionReason ,modifiedEntities));
            }
        }

        public override async Task<DeleteResponse> DeleteAsync(DeleteRequest<Guid> request)
        {
            // Lookup is by Id in the note set only; a missing note returns NotFoundError without
            // changing any entity state.
            var noteEntity = GetNoteEntitySet().FirstOrDefault(note => note.Id == request.Id);
            if (noteEntity == null)
            {
                return new DeleteResponse(errors: new List<IError> {new NotFoundError()});
            }
            noteEntity.EntityState = EntityState.Deleted;

            // Gathered after the Deleted state is set, so the subclass sees the note already
            // marked for deletion.
            Entity[] modifiedEntities = GetModifiedNoteAndRelatedEntities(noteEntity);

            var submitChangesResponse = await SubmitChangesAsync(modifiedEntities);
            if (submitChangesResponse.Success)
            {
                return new DeleteResponse();
            }
            else
            {
                return new DeleteResponse(errors: HandleErrors(submitChangesResponse.ExceptionReason, modifiedEntities));
            }
        }

        public override async Task<UpdateResponse> UpdateAsync(UpdateRequest<Guid, NoteData> request)
        {
            var noteEntity = GetNoteEntitySet().FirstOrDefault(note => note.Id == request.Id);
            if (noteEntity == null)
            {
                return new UpdateResponse(data: null, errors: new List<IError> {new NotFoundError()});
            }
            // The two-argument Map call is given the existing tracked entity as its target instead
            // of producing a new one.
            _objectMapper.Map(request.Data, noteEntity);

            Entity[] modifiedEntities = GetModifiedNoteAndRelatedEntities(noteEntity);

            var submitChangesResponse = await SubmitChangesAsync(modifiedEntities);
            if (submitChangesResponse.Success)
            {
                return new UpdateResponse(request.Data);
            }
            else
            {
                return new UpdateResponse(data: null, errors: HandleErrors(submitChangesResponse.ExceptionReason, modifiedEntities));
            }
        }

        public override Task<GetByIdResponse> GetByIdAsync(GetByIdRequest<Guid> request)
        {
            // Runs synchronously and wraps the result with Task.FromResult; an unknown Id gives
            // null data and a NotFoundError.
            var entityNote = GetNoteEntitySet().FirstOrDefault(note => note.Id == request.Id);
            if (entityNote == null)
            {
                return Task.FromResult(new GetByIdResponse(data: null, errors: new List<IError> {new NotFoundError()}));
            }
            
            NoteData noteData = _objectMapper.Map<TNoteEntity, NoteData>(entityNote);
            return Task.FromResult(new GetByIdResponse(noteData));
        }

        public override Task<GetResponse> GetAsync<TRequest>(TRequest request)
        {
            if (request is GetNotesRequest getNotesRequest)
            {
                // Static Equals compares the parent key with ParentId, so a note with no Parent
                // yields null and matches only a null ParentId. Example: a ParentId equal to one
                // parent's key returns each note whose Parent has that key, possibly none.
                var entityNotes = GetNoteEntitySet().Where(note => Equals(note.Parent?.Key, getNotesRequest.ParentId)).ToList();
                var noteData = _objectMapper.Map<List<TNoteEntity>, List<NoteData>>(entityNotes);
                return Task.FromResult(new GetResponse(noteData));
            }

            // Any other request type gets an empty collection plus one GenericError naming the
            // request's runtime type.
            return Task.FromResult(new GetResponse(dataCollections: Array.Empty<NoteData>(),
                errors: new List<IError> { new GenericError() { ErrorMessage = $"Request {request.GetType()} not supported" } }));
        }

        /// <summary>
        /// Removes from each set the entities of its type found in the array and ignores others.
        /// Example: an array of one note and two attachments removes one from the note set and two
        /// from the attachment set.
        /// </summary>
        protected override void HandleDeleteConflictEntities(Entity[] entities)
        {
            GetNoteEntitySet().RemoveAll(entities.OfType<TNoteEntity>().ToArray());
            GetNoteAttachmentEntitySet().RemoveAll(entities.OfType<TNoteAttachmentEntity>().ToArray());
        }
    }
}
