/*
 * Holds one note attachment's metadata plus audit fields from BaseAuditData; NoteService stamps
 * CreatedOn and CreatedBy on each attachment before saving a note.
 */
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Infrastructure;

namespace Mellatra.Core.Application.Notes.Models;

public class FileAttachmentData : BaseAuditData
{
    public Guid NoteId { get; set; }
    public Guid ParentId { get; set; }
    public NoteType NoteType { get; set; }
    public string FileName { get; set; }
    public string FilePath { get; set; }
    public string FileSize { get; set; }
    public Guid? TemporaryAttachmentId { get; set; }
}
