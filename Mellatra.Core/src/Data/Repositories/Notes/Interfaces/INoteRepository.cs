/*
 * Repository for notes that lists, fetches, inserts, updates and deletes them. Each call takes a
 * note-specific request and returns the matching response wrapper with NoteData as its payload.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Notes.Request;

namespace Mellatra.Core.Data.Repositories.Notes.Interfaces;

public interface INoteRepository
{
    Task<GetResponse<NoteData>> GetAsync(GetNotesRequest request);

    Task<GetByIdResponse<NoteData>> GetByIdAsync(GetNoteRequest request);

    Task<InsertResponse<NoteData>> InsertAsync(InsertNoteRequest request);

    Task<UpdateResponse<NoteData>> UpdateAsync(UpdateNoteRequest request);

    Task<DeleteResponse> DeleteAsync(DeleteNoteRequest request);
}
