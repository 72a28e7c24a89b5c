/*
 * Message carrying the id of the note attachment to remove.
 */
namespace Mellatra.Core.Application.Messaging.Models.Notes;

public class RemoveNoteAttachmentMessage : BaseMessage
{
    public Guid AttachmentId { get; set; }
}
