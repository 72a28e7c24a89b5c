using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Data.Repositories.Common.Interfaces;

namespace Mellatra.Core.Data.Repositories.Notes.DataSources.Interfaces;

/// <summary>
/// Legacy source for one note type; NoteLegacyDataSourceFactory picks it by NoteType.
/// </summary>
public interface INoteLegacyDataSource : ILegacyDataSource<NoteData>;

public interface IJobNoteLegacyDataSource : INoteLegacyDataSource;
