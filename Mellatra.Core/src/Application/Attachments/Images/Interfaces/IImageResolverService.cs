/*
 * Resolves image bytes given their MIME type, synchronously or asynchronously with an explicit
 * rotation.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Application.Attachments.Images.Interfaces;

public interface IImageResolverService
{
    byte[] ResolveImage(byte[] imageData, string imageMimeType);
    Task<byte[]> ResolveImageAsync(byte[] imageData, string imageMimeType, ImageRotation rotation);
}
