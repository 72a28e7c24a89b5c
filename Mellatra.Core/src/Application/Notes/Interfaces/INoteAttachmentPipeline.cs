/*
 * Steps of a note attachment's pipeline: processing the asset at a path, uploading the result and
 * cleaning up assets, plus one call that runs the pipeline as a whole.
 */
using Mellatra.Core.Application.Notes.Response;

namespace Mellatra.Core.Application.Notes.Interfaces;

public interface INoteAttachmentPipeline
{
    Task<NoteAttachmentPipelineResponse> RunProcessPipelineAsync(Guid attachmentId, string assetPath, 
        bool uploadAsynchronously = false);
    Task<ProcessAttachmentResponse> RunAttachmentProcessAsync(Guid attachmentId, string assetPath);
    Task<UploadAttachmentResponse> RunUploadFileAsync(Guid attachmentId, string fileName, string mimeType);
    void RunAssetsCleanUp();
}
