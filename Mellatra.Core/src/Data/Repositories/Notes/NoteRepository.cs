/*
 * Sends each note operation to the legacy data source chosen by the request's note type, passing
 * the request through and returning that source's task unchanged.
 */
using System.Threading.Tasks;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Notes.DataSources;
using Mellatra.Core.Data.Repositories.Notes.Interfaces;
using Mellatra.Core.Data.Repositories.Notes.Request;
using Mellatra.Core.Application.Notes.Models;

namespace Mellatra.Core.Data.Repositories.Notes;

public class NoteRepository : INoteRepository
{
    private readonly INoteLegacyDataSourceFactory _NoteLegacyDataSourceFactory;

    public NoteRepository(INoteLegacyDataSourceFactory NoteLegacyDataSourceFactory)
    {
        _NoteLegacyDataSourceFactory = NoteLegacyDataSourceFactory;
    }

    /// <summary>
    /// None of these methods is async, so the factory runs at call time: a note type without a data
    /// source throws NotImplementedException straight from the call rather than from the returned
    /// task.
    /// </summary>
    public Task<InsertResponse<NoteData>> InsertAsync(InsertNoteRequest request)
    {
        return _NoteLegacyDataSourceFactory.GetDataSource(request.NoteType).InsertAsync(request);
    }

    public Task<DeleteResponse> DeleteAsync(DeleteNoteRequest request)
    {
        return _NoteLegacyDataSourceFactory.GetDataSource(request.NoteType).DeleteAsync(request);
    }

    public Task<GetResponse<NoteData>> GetAsync(GetNotesRequest request)
    {
        return _NoteLegacyDataSourceFactory.GetDataSource(request.NoteType).GetAsync(request);
    }

    public Task<GetByIdResponse<NoteData>> GetByIdAsync(GetNoteRequest request)
    {
        return _NoteLegacyDataSourceFactory.GetDataSource(request.NoteType).GetByIdAsync(request);
    }

    public Task<UpdateResponse<NoteData>> UpdateAsync(UpdateNoteRequest request)
    {
        return _NoteLegacyDataSourceFactory.GetDataSource(request.NoteType).UpdateAsync(request);
    }
}
