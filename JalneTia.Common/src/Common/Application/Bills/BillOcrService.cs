/*
 * Turns a camera photo, gallery image or PDF into a supplier bill by sending it to the server's
 * ParseBill operation. Each public method obtains a file path and hands it to
 * ProcessAndUploadFile, which processes the file into a cached local copy and uploads it with the
 * supplier and optional job id, expecting a bill id back. That id is used to load the bill into
 * MellatraDomainContext.Default, refresh its prices and submit it with its lines and tax totals.
 * Outcomes are reported as a BillOcrResponse status of Cancelled, Failed or Success.
 */
using System.Net.Http;
using Mellatra.Core;
using Mellatra.Core.Application.Attachments.Interfaces;
using Mellatra.Core.Application.Bills.Interfaces;
using Mellatra.Core.Application.Bills.Models;
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Infrastructure.Camera.Interfaces;
using Mellatra.Core.Infrastructure.FilePickers.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Models;
using Mellatra.Core.Infrastructure.Network.Request;
using JalneTia.Common.Application.Bills.Interfaces;
using JalneTia.Common.Services.FilePicker;

namespace JalneTia.Common.Application.Bills;

public class BillOcrService : IBillOcrService
{
    private readonly ICameraService _cameraService;
    private readonly IFilePickerService _filePickerService;
    private readonly IImagePickerService _imagePickerService;
    private readonly IAttachmentProcessingService _attachmentProcessingService;
    private readonly ILocalFileStorageService _localFileStorageService;
    private readonly INetworkService _networkService;
    private readonly IExceptionService _exceptionService;
    private readonly IBillPdfFilePickParams _billPdfFilePickParams;

    public BillOcrService(
        ICameraService cameraService,
        IFilePickerService filePickerService,
        IImagePickerService imagePickerService,
        IAttachmentProcessingService attachmentProcessingService,
        ILocalFileStorageService localFileStorageService,
        INetworkService networkService,
        IExceptionService exceptionService,
        IBillPdfFilePickParams billPdfFilePickParams)
    {
        _cameraService = cameraService;
        _filePickerService = filePickerService;
        _imagePickerService = imagePickerService;
        _attachmentProcessingService = attachmentProcessingService;
        _localFileStorageService = localFileStorageService;
        _networkService = networkService;
        _exceptionService = exceptionService;
        _billPdfFilePickParams = billPdfFilePickParams;
    }

    public async Task<BillOcrResponse> ProcessPictureFromCamera(Guid supplierId, Guid? jobId = null)
    {
        var filePath = await _cameraService.TakePhotoAsync();
        return await ProcessAndUploadFile(filePath, supplierId, jobId);
    }

    public async Task<BillOcrResponse> ProcessPictureFromGallery(Guid supplierId, Guid? jobId = null)
    {
        var filePath = await _imagePickerService.PickPhotoAsync("");
        return await ProcessAndUploadFile(filePath, supplierId, jobId);
    }

    public async Task<BillOcrResponse> ProcessFile(Guid supplierId, Guid? jobId = null)
    {
        // The picker options come from the injected IBillPdfFilePickParams, which
        // BillPdfFilePickParams limits to PDF files.
        var filePath = await _filePickerService.PickFile(_billPdfFilePickParams.FilePickParams);
        return await ProcessAndUploadFile(filePath, supplierId, jobId);
    }

    private async Task<BillOcrResponse> ProcessAndUploadFile(string filePath, Guid supplierId, Guid? jobId = null)
    {
        // An empty or null path from the camera or a picker returns Cancelled rather than Failed.
        if (string.IsNullOrEmpty(filePath))
            return new BillOcrResponse { ResultStatus = BillOcrStatus.Cancelled };

        string fileName;
        string localFilePath;
        string mimeType;

        // Only local processing runs inside this try; its exceptions are sent in the background
        // and turned into Failed, while the upload and bill loading run after it, outside the try.
        try
        {
            (fileName, localFilePath, mimeType) = await ProcessFile(filePath);

            if (string.IsNullOrEmpty(localFilePath))
                return new BillOcrResponse { ResultStatus = BillOcrStatus.Failed };
        }
        catch (Exception e)
        {
            _exceptionService.SendExceptionInBackground(e, new List<string>() {nameof(BillOcrService)});
            return new BillOcrResponse { ResultStatus = BillOcrStatus.Failed };
        }

        return await UploadFileForProcessing(fileName, localFilePath, mimeType, supplierId, jobId);
    }

    private async Task<(string FileName, string LocalFilePath, string MimeType)> ProcessFile(string filePath)
    {
        var sourceFileName = Path.GetFileName(filePath);
        // A new Guid for each call is handed to the cache save together with the processed file
        // name.
        var fileId = Guid.NewGuid();

        var attachmentResponse = await _attachmentProcessingService.ProcessAsync(sourceFileName, filePath);

        // A copy is cached when processing succeeded or still returned data. Otherwise the null
        // path makes the caller report Failed.
        var localFilePath =
            (attachmentResponse.Success || attachmentResponse.Data != null)
                ? await _localFileStorageService.SaveAttachmentToCacheStorage(fileId, attachmentResponse.FileName, attachmentResponse.Data)
                : null;
        
        // The processed attachment's file name and mime type are returned, not the source file's
        // name, so the upload uses whatever processing produced.
        return (attachmentResponse.FileName, localFilePath, attachmentResponse.MimeType);
    }

    private async Task<BillOcrResponse> UploadFileForProcessing(string fileName, string filePath, string mimeType, Guid supplierId, Guid? jobId = null)
    {
        // The file travels as upload data, and the supplier and job ids travel as parameters;
        // jobId may be null.
        var billOcrConfigRequest = new UploadFileRequest
        {
            ControllerName = ApiControllers.SupplierInvoice,
            OperationName = "ParseBill",
            RequestMethod = HttpMethod.Post,
            HandleException = true,
            FileUploadData = new FileUploadData
            {
                FilePath = filePath,
                FileName = fileName,
                MimeType = mimeType,
            },
            Parameters = new
            {
                SupplierId = supplierId,
                JobId = jobId,
            },
        };

        var response = await _networkService.InvokeUploadFileRequestAsync<string, object>(billOcrConfigRequest);

        // A failed status and a body that is not a Guid both end as Failed, so no bill is
        // loaded.
        if (!response.IsSuccessStatusCode || !Guid.TryParse(response.ResponseBody, out var supplierInvoiceId))
            return new BillOcrResponse { ResultStatus = BillOcrStatus.Failed };

        return await LoadBillAndRefreshPrices(supplierInvoiceId);
    }

    private async Task<BillOcrResponse> LoadBillAndRefreshPrices(Guid supplierInvoiceId)
    {
        // Loads the parsed bill's detail from the server using the id returned by ParseBill; a
        // null result means Failed.
        var invoiceDetail = await PurchasesRequests.GetSupplierInvoiceDetail(supplierInvoiceId);

        if (invoiceDetail == null)
            return new BillOcrResponse { ResultStatus = BillOcrStatus.Failed };

        // Attaching first lets the invoice be found in the default context's SupplierInvoices set
        // just below.
        invoiceDetail.AttachToDomainContext(MellatraDomainContext.Default);

        var supplierInvoice = MellatraDomainContext.Default.SupplierInvoices.FirstOrDefault(s => s.Id == supplierInvoiceId);
        // The lookup's result is assumed present after attaching, and RefreshPrices runs on that
        // context instance.
        supplierInvoice!.RefreshPrices();

        // The invoice, its lines and its tax totals are submitted together in one SubmitChanges
        // call, so the refreshed prices are saved.
        var entitiesToSave = new List<Entity> { supplierInvoice };
        entitiesToSave.AddRange(supplierInvoice.SupplierInvoiceLines);
        entitiesToSave.AddRange(supplierInvoice.SupplierInvoiceTaxTotals);

        await MellatraDomainContext.Default.SubmitChanges(entitiesToSave, null);

        return new BillOcrResponse
        {
            BillId = supplierInvoiceId,
            ResultStatus = BillOcrStatus.Success
        };
    }
}
