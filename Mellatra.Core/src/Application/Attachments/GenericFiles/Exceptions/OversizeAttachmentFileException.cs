/*
 * Thrown when a file exceeds the maximum size; reported as Oversized.
 */
namespace Mellatra.Core.Application.Attachments.GenericFiles.Exceptions;

public class OversizeAttachmentFileException : Exception
{
    public OversizeAttachmentFileException()
    {
    }
}
