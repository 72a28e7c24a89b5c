/*
 * Message naming the attachment whose note processing has an update.
 */
namespace Mellatra.Core.Application.Messaging.Models.Notes;

public class NoteProcessingUpdateMessage : BaseMessage
{
    public Guid AttachmentId { get; set; }
}
