/*
 * Kinds of note or record a downloadable attachment belongs to, numbered one to twelve, with
 * Unknown as zero and the default.
 */
namespace JalneTia;

/// <summary>
/// The type of downloadable attachment.
/// </summary>
public enum DownloadableAttachmentType
{
    Unknown = 0,
    CustomerNote = 1,
    Enquiry = 2,
    EstimateNote = 3,
    EstimateTemplateNote = 4,
    InvoiceNote = 5,
    InvoiceTemplateNote = 6,
    JobNote = 7,
    JobServiceReportNote = 8,
    JobTemplateNote = 9,
    PurchaseOrderNote = 10,
    SupplierInvoiceNote = 11,
    SupplierNote = 12,
}
