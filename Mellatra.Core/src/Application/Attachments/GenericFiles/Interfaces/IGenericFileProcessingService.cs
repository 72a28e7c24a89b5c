/*
 * Exposes generic file processing; GenericFileProcessingService satisfies it through the
 * ProcessFileAsync it inherits.
 */
using Mellatra.Core.Application.Attachments.Interfaces;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments.GenericFiles.Interfaces;

public interface IGenericFileProcessingService
{
    Task<AttachmentProcessResponse> ProcessFileAsync(FileProcessRequest request);
}
