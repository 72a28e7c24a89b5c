/*
 * Pairs a note id and its new data with the note type that selects the data source.
 */
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Application.Notes.Enumerations;
using System;

namespace Mellatra.Core.Data.Repositories.Notes.Request;

public class UpdateNoteRequest : UpdateRequest<Guid, NoteData>
{
    public NoteType NoteType { get; set; }
}
