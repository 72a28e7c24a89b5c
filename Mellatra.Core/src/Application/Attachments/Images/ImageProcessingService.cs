/*
 * Produces resized, correctly rotated image bytes plus the final name and MIME type. It is the
 * image-specific override of BaseFileProcessingService. Bytes come from the request or from local
 * storage. The rotation is read once from those original bytes and handed to the resolver. HEIC
 * and HEIF are first converted to JPEG and renamed. The source buffer is passed to ClearData
 * before the response is built.
 */
using Mellatra.Core.Application.Attachments.Abstracts;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Application.Files;
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments.Images;

public class ImageProcessingService : BaseFileProcessingService, IImageProcessingService
{
    private readonly IImageFormatConverterService _imageFormatConverterService;
    private readonly IImageResolverService _imageResolverService;
    private readonly IImageRotationService _imageRotationService;
    private readonly ILocalFileStorageService _localFileStorageService;

    public ImageProcessingService(IImageFormatConverterService imageFormatConverterService,
        IImageResolverService imageResolverService,
        IImageRotationService imageRotationService,
        IExceptionService exceptionService,
        ILocalFileStorageService localFileStorageService) : base(exceptionService)
    {
        _imageFormatConverterService = imageFormatConverterService;
        _imageResolverService = imageResolverService;
        _imageRotationService = imageRotationService;
        _localFileStorageService = localFileStorageService;
    }

    protected override async Task<AttachmentProcessResponse> DoProcessFileAsync(FileProcessRequest request)
    {
        // Bytes already attached to the request take priority. Local storage is read only when
        // Data is null.
        var fileData = request.Data ?? _localFileStorageService.LoadFile(request.AssetPath);
        byte[] imageData;
        // The rotation comes from the original bytes, before any HEIC conversion, and every
        // resized branch passes this same value on.
        var rotation = _imageRotationService.GetRotation(fileData!);
        string imageFileName;
        string imageMimeType;

        switch (request.MimeType)
        {
            // The converted data is JPEG, so the name and MIME type follow it. For example,
            // holiday.HEIC becomes holiday.jpg with image/jpeg, because ConvertExtension
            // lowercases the new extension.
            case "image/heic" or "image/heif" :
                imageFileName = FileHelper.ConvertExtension(request.FileName, "jpg");
                var jpegData = _imageFormatConverterService.ConvertToJpeg(fileData!);
                imageMimeType = "image/jpeg";
                // The resolver is told image/jpeg explicitly, since the request's MIME type still
                // says heic or heif.
                imageData = await _imageResolverService.ResolveImageAsync(jpegData, "image/jpeg", rotation);
                break;
            case "image/jpeg" :
                imageFileName = request.FileName;
                imageMimeType = request.MimeType;
                imageData = await _imageResolverService.ResolveImageAsync(fileData!, "image/jpeg", rotation);
                break;
            case "image/png":
                imageFileName = request.FileName;
                imageMimeType = request.MimeType;
                imageData = await _imageResolverService.ResolveImageAsync(fileData!, "image/png", rotation);
                break;
            // Unreachable from AttachmentProcessingService's routing, but any other MIME type
            // passes through as is, without resizing or rotation.
            default:
                imageFileName = request.FileName;
                imageMimeType = request.MimeType;
                imageData = fileData!;
                break;
        }

        // Runs after every branch has produced imageData, so the source bytes are no longer needed
        // by the switch.
        ClearData(ref fileData);

        // Success depends only on imageData being non-null. FileSize is its byte length, or 0 when
        // it is null.
        return new AttachmentProcessResponse()
        {
            Success = imageData is not null,
            Data = imageData,
            FileName = imageFileName,
            MimeType = imageMimeType,
            FileSize = imageData is null ? 0 : imageData.Length
        };
    }
}
