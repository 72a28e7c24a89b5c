/*
 * Asks to delete one note by id, with its note type choosing the data source.
 */
using System;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Application.Notes.Enumerations;

namespace Mellatra.Core.Data.Repositories.Notes.Request;

public class DeleteNoteRequest : DeleteRequest<Guid>
{
    public NoteType NoteType { get; set; }
}
