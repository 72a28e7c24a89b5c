/*
 * Picks the legacy note data source for a note type; only job notes have one.
 */
using System;
using Mellatra.Core.Application.Notes.Enumerations;

namespace Mellatra.Core.Data.Repositories.Notes.DataSources;

public class NoteLegacyDataSourceFactory : INoteLegacyDataSourceFactory
{
    private readonly Interfaces.IJobNoteLegacyDataSource _jobNoteLegacyDataSource;

    public NoteLegacyDataSourceFactory(Interfaces.IJobNoteLegacyDataSource jobNoteLegacyDataSource)
    {
        _jobNoteLegacyDataSource = jobNoteLegacyDataSource;
    }

    /// <summary>
    /// For Job notes, each call returns the same job source instance that was injected.
    /// </summary>
    public Interfaces.INoteLegacyDataSource GetDataSource(NoteType noteType)
    {
        if (noteType == NoteType.Job)
        {
            return _jobNoteLegacyDataSource;
        }

        // Every other note type throws NotImplementedException naming that type.
        throw new NotImplementedException($"Data source with type: {noteType} is not implemented");
    }
}
