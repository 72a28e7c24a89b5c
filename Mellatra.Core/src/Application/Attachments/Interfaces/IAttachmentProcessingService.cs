/*
 * Processes an attachment given its file name and file path.
 */
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments.Interfaces;

public interface IAttachmentProcessingService
{
    Task<AttachmentProcessResponse> ProcessAsync(string fileName, string filePath);
}
