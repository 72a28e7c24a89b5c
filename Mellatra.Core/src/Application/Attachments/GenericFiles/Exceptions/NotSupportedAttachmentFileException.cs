/*
 * Thrown for blacklisted file extensions; the base service reports it as Blacklisted.
 */
namespace Mellatra.Core.Application.Attachments.GenericFiles.Exceptions;

public class NotSupportedAttachmentFileException : Exception
{
    public NotSupportedAttachmentFileException()
    {
    }
}
