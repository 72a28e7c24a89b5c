namespace JalneTia;

/// <summary>
/// The numbers are explicit. Existing members keep their values, and new types need unused numbers.
/// </summary>
public enum AttachmentType
{
    LocalFile = 0,
    // ReSharper disable once InconsistentNaming
    JobNoteAttachment = 1,
    // ReSharper disable once InconsistentNaming
    InvoiceNoteAttachment = 2,
    // ReSharper disable once InconsistentNaming
    EstimateNoteAttachment = 3,
    // ReSharper disable once InconsistentNaming
    PurchaseOrderNoteAttachment = 4, 
    // ReSharper disable once InconsistentNaming
    SupplierInvoiceNoteAttachment = 5,
    Temporary = 6,
    JobServiceReport = 7,
    // ReSharper disable once InconsistentNaming
    FormsAndCerts = 8,
}
