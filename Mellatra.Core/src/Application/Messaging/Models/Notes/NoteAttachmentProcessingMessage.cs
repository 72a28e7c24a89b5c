/*
 * Message reporting an attachment's processing state with its file name, type, path and size.
 * TemporaryAttachmentId optionally links it to a temporary attachment.
 */
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;

namespace Mellatra.Core.Application.Messaging.Models.Notes;

public class NoteAttachmentProcessingMessage : BaseMessage
{
    public Guid AttachmentId { get; set; }
    
    public NoteProcessingState ProcessingState { get; set; }

    public string? FileName { get; set; }
    
    public string? MimeType { get; set; }
    
    public string FilePath { get; set; }
    
    public int FileSize { get; set; }
    
    public Guid? TemporaryAttachmentId { get; set; }
}
