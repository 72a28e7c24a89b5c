using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Enumerations;

namespace Mellatra.Core.Application.Notes.Response;

/// <summary>
/// Tracks one attachment through processing and optional background upload.
/// </summary>
public class NoteAttachmentPipelineResponse
{
    public NoteProcessingState ProcessingState { get; set; }
    /// <summary>
    /// The file name
    /// </summary>
    public string FileName { get; set; }
    /// <summary>
    /// The mime type
    /// </summary>
    public string MimeType { get; set; }
    /// <summary>
    /// The temporary file path
    /// </summary>
    public string FilePath { get; set; }
    /// <summary>
    /// The size in bytes
    /// </summary>
    public int FileSize { get; set; }
    /// <summary>
    /// Flag value indicating that the attachment should be uploaded asynchronously
    /// </summary>
    public bool UploadAsynchronously { get; set; }
    /// <summary>
    /// The upload task
    /// </summary>
    public Task UploadTask { get; set; }
}
