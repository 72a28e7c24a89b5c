/*
 * Creates quick notes on a job: one async entry point plus direct text, photo-picking, camera and
 * file-picking variants.
 */
namespace Mellatra.Core.Application.Notes.Interfaces
{
    public interface INoteManager
    {
        // Quick Notes
        Task CreateQuickNoteAsync(Guid jobId);
        void CreateQuickTextNote(Guid jobId);
        void CreateQuickPickPhotosNote(Guid jobId);
        void CreateQuickCameraPhotosNote(Guid jobId);
        void CreateQuickPickFilesNote(Guid jobId);
    }
}
