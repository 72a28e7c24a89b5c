/*
 * Kinds of parent record a note belongs to; Unset is the default value.
 */
namespace Mellatra.Core.Application.Notes.Enumerations;

public enum NoteType
{
    Unset,
    Customer,
    Enquiry,
    Estimate,
    EstimateTemplate,
    Invoice,
    InvoiceTemplate,
    Job,
    JobServiceReport,
    JobTemplate,
    PurchaseOrder,
    SupplierInvoice,
    Supplier
}
