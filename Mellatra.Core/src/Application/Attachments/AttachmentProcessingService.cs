/*
 * Sends a file to image processing or generic processing, depending on the MIME type looked up
 * from its name. The MIME lookup uses the original name, while the request carries a cleaned name
 * with invalid characters replaced by hyphens. Either service receives the same request shape and
 * returns its own response unchanged.
 */
using Mellatra.Core.Application.Attachments.GenericFiles.Interfaces;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Attachments.Interfaces;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Application.Files;
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments;

public class AttachmentProcessingService : IAttachmentProcessingService
{
    private readonly IImageProcessingService _imageProcessingService;
    private readonly IGenericFileProcessingService _genericFileProcessingService;

    public AttachmentProcessingService(IImageProcessingService imageProcessingService,
        IGenericFileProcessingService genericFileProcessingService)
    {
        _imageProcessingService = imageProcessingService;
        _genericFileProcessingService = genericFileProcessingService;
    }
    
    public async Task<AttachmentProcessResponse> ProcessAsync(string fileName, string filePath)
    {
        var mimeType = FileHelper.GetMimeType(fileName);
        var cleanedFilename = FileHelper.CleanFileName(fileName);

        // Data is left unset, so ImageProcessingService falls back to loading the bytes from
        // AssetPath.
        var request = new FileProcessRequest()
        {
            FileName = cleanedFilename,
            MimeType = mimeType,
            AssetPath = filePath
        };

        // Only these four MIME types use the image pipeline. Any other type, including other image
        // types such as image/gif, takes the generic path.
        if (mimeType is "image/png" or "image/jpeg" or "image/heic" or "image/heif")
        {
            return await _imageProcessingService.ProcessFileAsync(request);
        }
        
        return await _genericFileProcessingService.ProcessFileAsync(request);
    }
}
