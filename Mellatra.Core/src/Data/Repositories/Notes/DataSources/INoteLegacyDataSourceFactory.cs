/*
 * Picks the legacy note source for a note type, and the result may be null.
 */
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Data.Repositories.Notes.DataSources.Interfaces;

namespace Mellatra.Core.Data.Repositories.Notes.DataSources;

public interface INoteLegacyDataSourceFactory
{
    INoteLegacyDataSource? GetDataSource(NoteType noteType);
}
