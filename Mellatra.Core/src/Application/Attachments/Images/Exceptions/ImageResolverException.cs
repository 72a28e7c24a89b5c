/*
 * Thrown when image bytes cannot be decoded into a platform image.
 */
namespace Mellatra.Core.Application.Attachments.Images.Exceptions;

public class ImageResolverException : Exception
{
    public ImageResolverException(string message) : base(message)
    {
    }
}
