/*
 * Message with the saved note's optional parent id and its note type.
 */
namespace Mellatra.Core.Application.Messaging.Models.Notes;

public class NoteSavedMessage : BaseMessage
{
    public Guid? ParentId { get; set; }
    
    public Mellatra.Core.Application.Notes.Enumerations.NoteType NoteType { get; set; }
}
