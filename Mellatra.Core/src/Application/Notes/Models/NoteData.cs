using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Infrastructure;

namespace Mellatra.Core.Application.Notes.Models;

/// <summary>
/// Note attached to a parent record. FileAttachments must be non-null when saving, because the
/// service loops over it.
/// </summary>
public class NoteData : BaseAuditData
{
    public string Text { get; set; }
    public Guid? ParentId { get; set; }
    public NoteType NoteType { get; set; }
    public FileAttachmentData[] FileAttachments { get; set; }
    /// <summary>
    /// Optional list of staff members to notify about this note
    /// </summary>
    public ICollection<Guid> StaffToNotify { get; set; }
}
