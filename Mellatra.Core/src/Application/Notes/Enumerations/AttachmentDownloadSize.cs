/*
 * Requested attachment size: thumbnail, preview or full.
 */
namespace Mellatra.Core.Application.Notes.Enumerations;

public enum AttachmentDownloadSize
{
    Thumbnail,
    Preview,
    Full
}
