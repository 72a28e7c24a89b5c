/*
 * Outcome of a bill OCR attempt: cancelled, failed or succeeded.
 */
namespace Mellatra.Core.Application.Bills.Models;

public enum BillOcrStatus
{
    Cancelled,
    Failed,
    Success
}
