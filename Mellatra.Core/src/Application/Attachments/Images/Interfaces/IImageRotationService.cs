/*
 * Detects an image's rotation from its bytes and rotates an image, with the rotation argument
 * optional.
 */
using Microsoft.Maui.Graphics;
using IImage = Microsoft.Maui.Graphics.IImage;

namespace Mellatra.Core.Application.Attachments.Images.Interfaces;

public interface IImageRotationService
{
    ImageRotation GetRotation(byte[] imageData);
    IImage RotateImage(IImage image, ImageFormat imageFormat, ImageRotation? rotation = default);
}
