/*
 * Fronts note storage and attachment transfer. Reads, writes and deletes go to the note
 * repository, keyed by NoteType plus a note id or parent id. Inserts and updates first take the
 * staff member from the session provider to stamp audit fields. They publish a NoteSavedMessage
 * only when the repository reports no errors and returns data. Uploads post a file to the
 * Attachment controller through the network service, and downloads fetch bytes that the local file
 * storage service writes to a cache.
 */
using System.Net.Http.Headers;
using System.Linq;
using System.Net.Http;
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Notes;
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Application.Notes.Request;
using Mellatra.Core.Application.Notes.Response;
using Mellatra.Core.Application.Sessions.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Notes.Interfaces;
using Mellatra.Core.Data.Repositories.Notes.Request;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Models;
using Mellatra.Core.Infrastructure.Network.Request;

namespace Mellatra.Core.Application.Notes;

public class NoteService : INoteService
{
    private readonly ISessionProvider _sessionProvider;
    private readonly INoteRepository _noteRepository;
    private readonly INetworkService _networkService;
    private readonly ILocalFileStorageService _localFileStorageService;
    private readonly IMessagingService _messagingService;

    public NoteService(
        ISessionProvider sessionProvider,
        INoteRepository noteRepository,
        INetworkService networkService,
        ILocalFileStorageService localFileStorageService,
        IMessagingService messagingService
    )
    {
        _sessionProvider = sessionProvider;
        _noteRepository = noteRepository;
        _networkService = networkService;
        _localFileStorageService = localFileStorageService;
        _messagingService = messagingService;
    }

    /// <summary>
    /// Asks the repository for notes of one type under the given parent and returns its response as
    /// is, with no error check and no message sent here.
    /// </summary>
    public Task<GetResponse<NoteData>> GetNotesAsync(NoteType noteType, Guid noteParentId)
    {
        return _noteRepository.GetAsync(new GetNotesRequest
        {
            NoteType = noteType,
            ParentId = noteParentId
        });
    }

    /// <summary>
    /// Looks a note up by id within its NoteType and passes the repository response straight back.
    /// </summary>
    public Task<GetByIdResponse<NoteData>> GetNoteAsync(NoteType noteType, Guid noteId)
    {
        return _noteRepository.GetByIdAsync(new GetNoteRequest
        {
            Id = noteId,
            NoteType = noteType
        });
    }

    public async Task<InsertResponse<NoteData>> InsertAsync(NoteType noteType, NoteData noteData)
    {
        // The staff member is fetched before any field is set, so CreatedBy on the note and on
        // each attachment comes from the current session.
        var staff = await _sessionProvider.GetStaffMemberAsync();
        // Set audit data
        noteData.CreatedOn = DateTime.Now;
        noteData.CreatedBy = staff.FullName;
        // The loop reads FileAttachments directly, so a note with no attachments is passed with an
        // empty array rather than null.
        foreach (var fileAttachment in noteData.FileAttachments)
        {
            fileAttachment.CreatedOn = DateTime.Now;
            fileAttachment.CreatedBy = staff.FullName;
        }

        var response = await _noteRepository.InsertAsync(new InsertNoteRequest
        {
            Data = noteData,
            NoteType = noteType
        });
        // A message goes out only when Errors is null or empty and Data is not null; with any
        // error the response is returned without notifying.
        if (response.Errors == null || !response.Errors.Any())
        {
            var insertedNote = response.Data;
            if (insertedNote != null)
            {
                // The message's NoteType and ParentId come from the saved note returned by the
                // repository, not from the method arguments.
                _messagingService.Send(new NoteSavedMessage
                {
                    NoteType = insertedNote.NoteType,
                    ParentId = insertedNote.ParentId
                });
            }
        }
        return response;
    }

    public async Task<UpdateResponse<NoteData>> UpdateAsync(NoteType noteType, Guid noteId, NoteData noteData)
    {
        var staff = await _sessionProvider.GetStaffMemberAsync();
        // On update only the attachments get fresh CreatedOn and CreatedBy values; the note's own
        // audit fields are sent as supplied.
        foreach (var fileAttachment in noteData.FileAttachments)
        {
            fileAttachment.CreatedOn = DateTime.Now;
            fileAttachment.CreatedBy = staff.FullName;
        }
        
        var response = await _noteRepository.UpdateAsync(new UpdateNoteRequest
        {
            Id = noteId,
            Data = noteData,
            NoteType = noteType
        });
        
        // Same rule as insert: no errors and non-null Data are both required before the saved
        // message is published.
        if (response.Errors == null || !response.Errors.Any())
        {
            var updatedNote = response.Data;
            if (updatedNote != null)
            {
                _messagingService.Send(new NoteSavedMessage
                {
                    NoteType = updatedNote.NoteType,
                    ParentId = updatedNote.ParentId
                });
            }
        }
        return response;
    }

    /// <summary>
    /// Deletion goes straight to the repository and, unlike insert and update, publishes no
    /// NoteSavedMessage.
    /// </summary>
    public Task<DeleteResponse> DeleteAsync(NoteType noteType, Guid noteId)
    {
        return _noteRepository.DeleteAsync(new DeleteNoteRequest
        {
            Id = noteId,
            NoteType = noteType
        });
    }

    public async Task<UploadAttachmentResponse> UploadAttachmentAsync(UploadAttachmentRequest request)
    {
        // Upload the attachment
        var response = await _networkService.InvokeUploadFileRequestAsync<UploadAttachmentResponse, object>(
            new UploadFileRequest
            {
                ControllerName = "Attachment",
                OperationName = "UploadTemporaryFile",
                RequestMethod = HttpMethod.Post,
                HandleException = true,
                FileUploadData = new FileUploadData
                {
                    FilePath = request.FilePath,
                    FileName = request.FileName,
                    MimeType = request.MimeType
                }
            });

        // Any status other than 200 OK returns a new response with only IsSuccess set to false, so
        // no TemporaryAttachmentId or Errors from the server body reach the caller.
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            return new UploadAttachmentResponse
            {
                IsSuccess = false
            };
        }
        // On 200 the deserialised body is returned with IsSuccess forced to true, whatever the
        // server put in it.
        var result = response.ResponseBody;
        result.IsSuccess = true;
        return result;
    }

    public async Task<string> DownloadAttachmentAsync(NoteType noteType, Guid id, string fileName,
        AttachmentDownloadSize downloadSize = AttachmentDownloadSize.Full)
    {
        // The query sends noteType, downloadSize and id; downloadSize is Full unless the caller
        // picks another size.
        var response = await _networkService.DownloadAsync<object>(new DownloadNetworkRequest
        {
            ControllerName = "Attachment",
            OperationName = "DownloadAttachment",
            Parameters = new 
            { 
                noteType,
                downloadSize, 
                id 
            },
            RequestMethod = HttpMethod.Get,
        });
        var byteContent = response.ResponseBody;
        // Only a null body stops the method, returning null without touching the cache; otherwise
        // the bytes are saved under the attachment id and file name, and the storage service's
        // string result is returned.
        if (byteContent == null)
            return null;

        return await _localFileStorageService.SaveAttachmentToCacheStorage(id, fileName, byteContent);
    }
}
