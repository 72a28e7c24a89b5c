/*
 * Pairs a bill OCR status with an optional bill id.
 */
namespace Mellatra.Core.Application.Bills.Models;

public class BillOcrResponse
{
    public BillOcrStatus ResultStatus { get; set; }
    public Guid? BillId { get; set; }
}
