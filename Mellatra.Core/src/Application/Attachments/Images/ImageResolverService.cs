/*
 * Decodes image bytes with Microsoft.Maui.Graphics, shrinks the image so its longest edge fits the
 * configured maximum, applies rotation, and re-encodes it in the same format. JPEG is written at
 * 0.9 quality and PNG at 1. ResolveImage calls the rotation service without a rotation value.
 * ResolveImageAsync takes a rotation the caller already worked out, and it also disposes the
 * intermediate images.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Mellatra.Core.Application.Attachments.Images.Exceptions;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Attachments.Interfaces;

namespace Mellatra.Core.Application.Attachments.Images;

public class ImageResolverService : IImageResolverService
{
    private readonly IAttachmentConfigurationService _attachmentConfigurationService;
    private readonly IImageRotationService _imageRotationService;

    public ImageResolverService(
        IAttachmentConfigurationService attachmentConfigurationService,
        IImageRotationService imageRotationService)
    {
        _attachmentConfigurationService = attachmentConfigurationService;
        _imageRotationService = imageRotationService;
    }
    
    public byte[] ResolveImage(byte[] imageData, string imageMimeType)
    {
        // The stream wraps the caller's array for the decoder. It is disposed when the method
        // returns.
        using var imageStream = new MemoryStream(imageData);
        
        var imageFormat = DetermineEncodedImageFormat(imageMimeType);
        var imageQuality = imageFormat == ImageFormat.Jpeg ? 0.9f : 1f;

        using var image = PlatformImage.FromStream(imageStream, imageFormat);

        // A failed decode is reported as ImageResolverException instead of continuing with a null
        // image.
        if (image is null)
        {
            throw new ImageResolverException("Failed to resolve image");
        }
        
        // The true argument disposes the original image after downsizing. A 4000x3000 image with a
        // 2560 limit becomes 2560x1920.
        var downsizedImage = image.Downsize(_attachmentConfigurationService.ImageMaximumLongEdge, true);
        var correctlyRotatedImage = _imageRotationService.RotateImage(downsizedImage, imageFormat);

        return correctlyRotatedImage.AsBytes(imageFormat, imageQuality);
    }

    public async Task<byte[]> ResolveImageAsync(byte[] imageData, string imageMimeType, ImageRotation rotation)
    {
        using var imageStream = new MemoryStream(imageData);
        
        var imageFormat = DetermineEncodedImageFormat(imageMimeType);
        // Slightly reduce quality to help with image compression
        var imageQuality = imageFormat == ImageFormat.Jpeg ? 0.9f : 1f;

        // Mime types other than jpeg and png are decoded as JPEG here, via
        // DetermineEncodedImageFormat.
        using var image = PlatformImage.FromStream(imageStream, imageFormat);

        if (image is null)
        {
            throw new ImageResolverException("Failed to resolve image");
        }

        // Each intermediate image is disposed at the end of the method, after the encoded bytes
        // have been awaited.
        using var downsizedImage = image.Downsize(_attachmentConfigurationService.ImageMaximumLongEdge, true);
        using var correctlyRotatedImage = _imageRotationService.RotateImage(downsizedImage, imageFormat, rotation);

        return await correctlyRotatedImage.AsBytesAsync(imageFormat, imageQuality);
    }

    /// <summary>
    /// Only image/jpeg and image/png map directly. Any other string, such as image/heic, is treated
    /// as JPEG for both decoding and encoding.
    /// </summary>
    private ImageFormat DetermineEncodedImageFormat(string attachmentType)
    {
        return attachmentType switch
        {
            "image/jpeg" => ImageFormat.Jpeg,
            "image/png" => ImageFormat.Png,

            // Fallback
            _ => ImageFormat.Jpeg
        };
    }
}
