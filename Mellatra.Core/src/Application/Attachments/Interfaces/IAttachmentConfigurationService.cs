/*
 * Attachment limits; MaximumFileSize is compared with file length in bytes.
 */
namespace Mellatra.Core.Application.Attachments.Interfaces;

public interface IAttachmentConfigurationService
{
    int ImageMaximumLongEdge { get; }
    int MaximumFileSize { get; }
}
