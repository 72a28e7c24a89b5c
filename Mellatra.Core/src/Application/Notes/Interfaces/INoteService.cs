/*
 * Reads, creates, updates and deletes notes, and uploads and downloads their attachments. Every
 * note call takes a NoteType alongside the id, so each call names which kind of note it targets,
 * and results come wrapped in repository response types.
 */
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Application.Notes.Request;
using Mellatra.Core.Application.Notes.Response;
using Mellatra.Core.Data.Repositories.Common.Response;

namespace Mellatra.Core.Application.Notes.Interfaces;

public interface INoteService
{
    Task<GetResponse<NoteData>> GetNotesAsync(NoteType noteType, Guid noteParentId);
    Task<GetByIdResponse<NoteData>> GetNoteAsync(NoteType noteType, Guid noteId);
    Task<InsertResponse<NoteData>> InsertAsync(NoteType noteType, NoteData noteData);
    Task<UpdateResponse<NoteData>> UpdateAsync(NoteType noteType, Guid noteId, NoteData noteData);
    Task<DeleteResponse> DeleteAsync(NoteType noteType, Guid noteId);
    Task<UploadAttachmentResponse> UploadAttachmentAsync(UploadAttachmentRequest request);

    /// <summary>
    /// Returns a string for the downloaded attachment; unless a thumbnail or preview is requested,
    /// the Full size is downloaded.
    /// </summary>
    Task<string> DownloadAttachmentAsync(NoteType noteType, Guid id, string fileName,
        AttachmentDownloadSize downloadSize = AttachmentDownloadSize.Full);
}
