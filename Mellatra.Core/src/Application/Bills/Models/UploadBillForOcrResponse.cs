/*
 * Holds the supplier invoice id returned for a bill uploaded for OCR.
 */
namespace Mellatra.Core.Application.Bills.Models;

public class UploadBillForOcrResponse
{
    public Guid SupplierInvoiceId { get; set; }
}
