/*
 * Converts image data given as bytes into JPEG bytes.
 */
namespace Mellatra.Core.Application.Attachments.Images.Interfaces;

public interface IImageFormatConverterService
{
    byte[] ConvertToJpeg(byte[] imageData);
}
