/*
 * Exposes image attachment processing with the same request and response shape as generic files.
 */
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments.Images.Interfaces;

public interface IImageProcessingService
{
    Task<AttachmentProcessResponse> ProcessFileAsync(FileProcessRequest request);
}
