/*
 * Asks for the notes under one parent id, with the note type choosing the source.
 */
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Application.Notes.Enumerations;
using System;

namespace Mellatra.Core.Data.Repositories.Notes.Request;

public class GetNotesRequest : GetRequest
{
    public Guid ParentId { get; set; }
    public NoteType NoteType { get; set; }
}
