/*
 * Why attachment processing failed; None is the zero default.
 */
namespace Mellatra.Core.Application.Attachments.Enumerations;

public enum AttachmentProcessingFailedReasons
{
    None,
    Oversized,
    Blacklisted,
    Unknown
}
