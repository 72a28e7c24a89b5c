/*
 * Enquiry attachment kinds: regular attachments, or the original enquiry itself.
 */
namespace JalneTia;

public enum EnquiryAttachmentType
{
    Regular = 1,
    OriginalEnquiry = 2,
}
