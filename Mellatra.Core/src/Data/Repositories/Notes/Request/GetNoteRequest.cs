/*
 * Asks for one note by id, with its note type choosing the data source.
 */
using System;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Application.Notes.Enumerations;

namespace Mellatra.Core.Data.Repositories.Notes.Request;

public class GetNoteRequest : GetByIdRequest<Guid>
{
    public NoteType NoteType { get; set; }
}
