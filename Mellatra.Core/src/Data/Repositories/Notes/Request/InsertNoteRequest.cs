/*
 * Wraps a note to insert together with the note type that selects the data source.
 */
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Application.Notes.Enumerations;

namespace Mellatra.Core.Data.Repositories.Notes.Request;

public class InsertNoteRequest : InsertRequest<NoteData>
{
    public NoteType NoteType { get; set; }
}
