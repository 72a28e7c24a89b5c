/*
 * Wraps a subclass's file processing so callers get an AttachmentProcessResponse instead of an
 * exception. ProcessFileAsync runs the abstract DoProcessFileAsync and turns the two attachment
 * exceptions into failed responses with Oversized or Blacklisted reasons. Any other exception is
 * reported through the injected exception service and becomes Unknown.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Application.Attachments.Enumerations;
using Mellatra.Core.Application.Attachments.GenericFiles.Exceptions;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments.Abstracts;

public abstract class BaseFileProcessingService
{
    private readonly IExceptionService _exceptionService;

    protected BaseFileProcessingService(IExceptionService exceptionService)
    {
        _exceptionService = exceptionService;
    }
    
    protected abstract Task<AttachmentProcessResponse> DoProcessFileAsync(FileProcessRequest request);

    /// <summary>
    /// Zeroes the buffer in place, then points the caller's variable at an empty array; only the
    /// ref parameter lets that reassignment reach the caller.
    /// </summary>
    protected void ClearData(ref byte[] data)
    {
        Array.Clear(data, 0, data.Length);
        
        data = [];
    }

    public async Task<AttachmentProcessResponse> ProcessFileAsync(FileProcessRequest request)
    {
        try
        {
            return await DoProcessFileAsync(request);
        }
        catch (OversizeAttachmentFileException)
        {
            return CreateFailedAttachmentProcessResponse(
                AttachmentProcessingFailedReasons.Oversized, request.FileName, request.MimeType);
        }
        catch (NotSupportedAttachmentFileException)
        {
            return CreateFailedAttachmentProcessResponse(
                AttachmentProcessingFailedReasons.Blacklisted, request.FileName, request.MimeType);
        }
        catch (Exception e)
        {
            // Only unexpected exceptions are reported here; oversized and blacklisted files are
            // expected outcomes and return without reporting.
            _exceptionService.SendExceptionInBackground(e);
            return CreateFailedAttachmentProcessResponse(
                AttachmentProcessingFailedReasons.Unknown, request.FileName, request.MimeType);
        }
    }

    private AttachmentProcessResponse CreateFailedAttachmentProcessResponse(
        AttachmentProcessingFailedReasons reasons, string fileName, string mimeType)
    {
        return new AttachmentProcessResponse()
        {
            Success = false,
            FileName = fileName,
            MimeType = mimeType,
            FailedReasons = reasons
        };
    }
}
