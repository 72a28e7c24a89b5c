/*
 * Starts bill OCR from a camera picture, a gallery picture or a file, for a supplier and
 * optionally a job.
 */
using Mellatra.Core.Application.Bills.Models;

namespace Mellatra.Core.Application.Bills.Interfaces;

public interface IBillOcrService
{
    Task<BillOcrResponse> ProcessPictureFromCamera(Guid supplierId, Guid? jobId = null);
    Task<BillOcrResponse> ProcessPictureFromGallery(Guid supplierId, Guid? jobId = null);
    Task<BillOcrResponse> ProcessFile(Guid supplierId, Guid? jobId = null);
}
