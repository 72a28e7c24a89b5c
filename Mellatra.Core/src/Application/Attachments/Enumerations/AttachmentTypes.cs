/*
 * Image MIME type strings held as compile-time constants, so they can be used in switch cases and
 * attribute arguments.
 */
namespace Mellatra.Core.Application.Attachments.Enumerations;

/// <summary>
/// Attachment types
/// See https://en.wikipedia.org/wiki/Media_type
/// </summary>
public class AttachmentTypes
{
    /// <summary>
    /// Values use the lowercase type/subtype form, so comparisons against incoming MIME types need
    /// matching case.
    /// </summary>
    public const string ImageHeic = "image/heic";
    public const string ImageHeif = "image/heif";
    public const string ImageJpeg = "image/jpeg";
    public const string ImagePng = "image/png";
    public const string ImageAPng = "image/apng";
    public const string ImageAVif = "image/avif";
    public const string ImageGif = "image/gif";
    public const string ImageSvg = "image/svg+xml";
    public const string ImageWebp = "image/webp";
}
