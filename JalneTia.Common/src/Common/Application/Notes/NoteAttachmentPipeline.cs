/*
 * Takes a local asset through processing, local caching and upload for a note attachment, sending
 * a NoteAttachmentProcessingMessage through the messaging service at each stage so listeners can
 * follow the attachment by its id. RunProcessPipelineAsync first calls RunAttachmentProcessAsync,
 * which processes the file and saves its data to cache storage. Only when that succeeds does it
 * call RunUploadFileAsync. That method looks up the cached path from the same attachment id and
 * file name and uploads it through the note service. The upload is either awaited or started on
 * the thread pool and handed back as a task. RunAssetsCleanUp stands apart and only clears
 * temporary directories.
 */
using Mellatra.Core.Application.Attachments.Enumerations;
using Mellatra.Core.Application.Attachments.Interfaces;
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Notes;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Application.Notes.Request;
using Mellatra.Core.Application.Notes.Response;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace JalneTia.Common.Application.Notes;

public class NoteAttachmentPipeline : INoteAttachmentPipeline
{
    private readonly INoteService _noteService;
    
    private readonly IAttachmentProcessingService _attachmentProcessingService;
    
    private readonly ILocalFileStorageService _localFileStorageService;
    
    private readonly IMessagingService _messagingService;
    
    private readonly ISystemDirectoryService _systemDirectoryService;

    public NoteAttachmentPipeline(
        INoteService noteService,
        IAttachmentProcessingService attachmentProcessingService,
        ILocalFileStorageService localFileStorageService,
        IMessagingService messagingService,
        ISystemDirectoryService systemDirectoryService)
    {
        _noteService = noteService;
        _attachmentProcessingService = attachmentProcessingService;
        _localFileStorageService = localFileStorageService;
        _messagingService = messagingService;
        _systemDirectoryService = systemDirectoryService;
    }

    /// <summary>
    /// File name, MIME type and size from processing are always copied into the response, even on
    /// failure. FilePath is set only when processing succeeded.
    /// </summary>
    public async Task<NoteAttachmentPipelineResponse> RunProcessPipelineAsync(
        Guid attachmentId, 
        string assetPath, 
        bool uploadAsynchronously = false)
    {
        var attachmentProcessResponse = await RunAttachmentProcessAsync(attachmentId, assetPath);
        
        var response = new NoteAttachmentPipelineResponse
        {
            FileName = attachmentProcessResponse.FileName,
            MimeType = attachmentProcessResponse.MimeType,
            FileSize = attachmentProcessResponse.FileSize
        };

        if (!attachmentProcessResponse.Success)
        {
            // A failed process stops here with no upload. The state comes from the failure reason,
            // e.g. Oversized gives FileOversized.
            response.ProcessingState = GetFailedNoteProcessingState(attachmentProcessResponse.FailedReasons);
        }
        else
        {
            // The path is rebuilt from the attachment id and the processed file name, the same
            // pair RunUploadFileAsync uses to find the file.
            response.FilePath = _localFileStorageService.GetAttachmentPath(attachmentId, attachmentProcessResponse.FileName);
            
            // Continue uploading the file in the background
            if (uploadAsynchronously)
            {
                // The task is not awaited here; the caller receives it through UploadTask. Any
                // exception thrown inside stays in that task until the caller observes it.
                var uploadFileTask = Task.Run(async () =>
                {
                    return await RunUploadFileAsync(
                        attachmentId,
                        attachmentProcessResponse.FileName,
                        attachmentProcessResponse.MimeType);
                });
                
                // Uploading is reported because the outcome is not known yet. RunUploadFileAsync
                // sends its own completion or failure message when it ends.
                response.ProcessingState = NoteProcessingState.Uploading;
                response.UploadAsynchronously = true;
                response.UploadTask = uploadFileTask;
            }
            else
            {
                var uploadAttachmentResponse = await RunUploadFileAsync(
                    attachmentId,
                    attachmentProcessResponse.FileName,
                    attachmentProcessResponse.MimeType);

                // The returned state mirrors the same success flag that RunUploadFileAsync used to
                // choose its final message.
                response.ProcessingState = uploadAttachmentResponse.IsSuccess 
                    ? NoteProcessingState.UploadCompleted 
                    : NoteProcessingState.UploadFailed;
            }
        }

        return response;
    }
    
    /// <summary>
    /// Sends Uploading, then uploads the cached file. It then sends UploadCompleted, carrying the
    /// server's TemporaryAttachmentId, or sends UploadFailed. The note service response is returned
    /// unchanged, so callers can read the same IsSuccess and TemporaryAttachmentId.
    /// </summary>
    public async Task<UploadAttachmentResponse> RunUploadFileAsync(Guid attachmentId, string fileName, string mimeType)
    {
        _messagingService.Send(new NoteAttachmentProcessingMessage
        {
            AttachmentId = attachmentId,
            ProcessingState = NoteProcessingState.Uploading
        });
        
        var path = _localFileStorageService.GetAttachmentPath(attachmentId, fileName);
        var uploadResponse = await _noteService.UploadAttachmentAsync(new UploadAttachmentRequest
        {
            FilePath = path,
            FileName = fileName,
            MimeType = mimeType
        });

        if (uploadResponse.IsSuccess)
        {
            _messagingService.Send(new NoteAttachmentProcessingMessage
            {
                AttachmentId = attachmentId,
                TemporaryAttachmentId = uploadResponse.TemporaryAttachmentId,
                ProcessingState = NoteProcessingState.UploadCompleted
            });
        }
        else
        {
            _messagingService.Send(new NoteAttachmentProcessingMessage
            {
                AttachmentId = attachmentId,
                ProcessingState = NoteProcessingState.UploadFailed
            });
        }

        return uploadResponse;
    }

    /// <summary>
    /// Clearing temporary directories is independent of any attachment id, so it affects every
    /// asset held there.
    /// </summary>
    public void RunAssetsCleanUp()
    {
        _systemDirectoryService.ClearTemporaryDirectories();
    }

    /// <summary>
    /// The file name is the last path segment, e.g. "/tmp/x/photo.heic" gives "photo.heic". One
    /// message object is sent twice: first as Processing with that name, then updated with the
    /// processed name, MIME type, size, cache path and final state.
    /// </summary>
    public async Task<ProcessAttachmentResponse> RunAttachmentProcessAsync(Guid attachmentId, string assetPath)
    {
        var fileName = Path.GetFileName(assetPath);

        var message = new NoteAttachmentProcessingMessage
        {
            AttachmentId = attachmentId,
            FileName = fileName,
            ProcessingState = NoteProcessingState.Processing,
        };
        
        _messagingService.Send(message);

        // The processing response is disposed when this method returns, after its data has been
        // saved.
        using var response = await _attachmentProcessingService.ProcessAsync(fileName, assetPath);

        // Data is saved when processing succeeded or when it still returned data. A failed result
        // with data therefore gets a cache path, while a failed result without data leaves the
        // path null.
        var filePath = response.Success || response.Data is not null
            ? await _localFileStorageService.SaveAttachmentToCacheStorage(attachmentId,  response.FileName, response.Data)
            : null;

        message.FileName = response.FileName;
        message.MimeType = response.MimeType;
        message.FileSize = response.FileSize;
        message.FilePath = filePath;
        message.ProcessingState = response.Success 
            ? NoteProcessingState.ProcessCompleted 
            : GetFailedNoteProcessingState(response.FailedReasons);
        
        _messagingService.Send(message);

        return new ProcessAttachmentResponse
        {
            Success = response.Success,
            FailedReasons = response.FailedReasons,
            FileName = response.FileName,
            MimeType = response.MimeType,
            FileSize = response.FileSize,
            FilePath = filePath
        };
    }

    /// <summary>
    /// Oversized maps to FileOversized and Blacklisted to FileBlacklisted. A null reason or any
    /// other value falls through to the generic ProcessFailed.
    /// </summary>
    private NoteProcessingState GetFailedNoteProcessingState(AttachmentProcessingFailedReasons? failedReason)
    {
        if (failedReason is not null)
        {
            switch (failedReason)
            {
                case AttachmentProcessingFailedReasons.Oversized:
                    return NoteProcessingState.FileOversized;
                case AttachmentProcessingFailedReasons.Blacklisted:
                    return NoteProcessingState.FileBlacklisted;
            }
        }
        
        return NoteProcessingState.ProcessFailed;
    }
}
