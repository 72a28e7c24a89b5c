/*
 * States a note attachment passes through while being loaded, processed and uploaded, including
 * failures.
 */
namespace Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;

public enum NoteProcessingState
{
    Added,
    FileCouldNotBeLoaded,
    Processing,
    ProcessCompleted,
    FileBlacklisted,
    FileOversized,
    ProcessFailed,
    Uploading,
    UploadCompleted,
    UploadFailed
}
