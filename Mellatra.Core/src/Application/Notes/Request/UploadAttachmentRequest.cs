/*
 * Input to NoteService.UploadAttachmentAsync, which forwards FilePath, FileName and MimeType but
 * does not read AttachmentId.
 */
using Mellatra.Core.Application.Notes.Enumerations;

namespace Mellatra.Core.Application.Notes.Request;

public class UploadAttachmentRequest
{
    public Guid? AttachmentId { get; set; }
    public string FilePath { get; set; }
    public string FileName { get; set; }
    public string MimeType { get; set; }
}
