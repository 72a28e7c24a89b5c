/*
 * Wraps the "Invoice" controller: a paged invoice list, detail lookups, invoice number allocation
 * and return, approval, export, recent notes, customer and job estimate data, and print or preview
 * downloads. Each method fills in a NetworkRequest or DownloadNetworkRequest and returns what
 * JalneTiaServiceClient gives back. Beyond its arguments, the only state read is
 * AppContext.Current.StaffMember, used for recent notes. GetNewInvoiceNumber and
 * ReturnInvoiceNumber pair up: a number that is not used is handed back through the invoice's
 * InvoiceSequence.
 */
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia;

/// <summary>
/// Static helpers for the "Invoice" controller; all results come back from JalneTiaServiceClient.
/// </summary>
public class InvoiceRequests
{
    /// <summary>
    /// GetRecentInvoiceNotes sends the string "GetRecentInvoiceNoteNotes". The value must be kept
    /// exactly as written.
    /// </summary>
    public struct OperationNames
    {
        public const string GetInvoiceList = "GetInvoiceList";
        public const string GetInvoiceDetail = "GetInvoiceDetail";
        public const string GetNewInvoiceNumber = "GetNewInvoiceNumber";
        public const string ApproveInvoice = "ApproveInvoice";
        public const string ReturnInvoiceNumber = "ReturnInvoiceNumber";
        public const string GetRecentInvoiceNoteNotes = "GetRecentInvoiceNoteNotes";
        public const string ExportInvoice = "ExportInvoice";
        public const string GetCustomerInvoiceData = "GetCustomerInvoiceData";
        public const string GetJobEstimateData = "GetJobEstimateData";
        public const string MarkAsPrinted = "MarkAsPrinted";
        public const string PrintInvoice = "PrintInvoice";
        public const string PreviewInvoice = "PreviewInvoice";
    }

    /// <summary>
    /// Every list request sends this page size. It is sent under the property name
    /// InvoiceListPageSize, because an anonymous-type member takes its name from the constant.
    /// </summary>
    public const int InvoiceListPageSize = 20;

    /// <summary>
    /// AssignedStaffMembers and FilterByInvoiceStatusFilterList are sent as typed nulls, so the
    /// properties are present in the payload but empty. searchQuery and pageIndex are passed
    /// through unchanged; turning the page index into rows is left to the server.
    /// </summary>
    public static async Task<InvoiceListData> GetInvoiceList(InvoiceListFilter filter, string searchQuery, int pageIndex)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.GetInvoiceList,
            Parameters = new
            {
                InvoiceStatusFilter = filter,
                AssignedStaffMembers = (Guid?)null,
                FilterByInvoiceStatusFilterList = (Guid?)null,
                searchQuery,
                InvoiceListPageSize,
                pageIndex
            }
        };

        return await JalneTiaServiceClient.InvokeRequest<InvoiceListData>(request);
    }

    /// <summary>
    /// Only invoice.Id is read, so invoice must not be null.
    /// </summary>
    public static async Task<InvoiceDetailData> GetInvoiceDetailData(InvoiceEntity invoice)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.GetInvoiceDetail,
            Parameters = new { invoiceId = invoice.Id }
        };

        return await JalneTiaServiceClient.InvokeRequest<InvoiceDetailData>(request);
    }

    /// <summary>
    /// No Parameters are set. The server allocates the next number and returns it as a
    /// SequencedNumber.
    /// </summary>
    public static async Task<SequencedNumber> GetNewInvoiceNumber()
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.GetNewInvoiceNumber
        };

        return await JalneTiaServiceClient.InvokeRequest<SequencedNumber>(request);
    }

    /// <summary>
    /// The returned InvoiceEntity is the server's copy after approval, not the instance that was
    /// passed in.
    /// </summary>
    public static async Task<InvoiceEntity> ApproveInvoice(InvoiceEntity invoice)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.ApproveInvoice,
            Parameters = new { invoiceId = invoice.Id }
        };

        return await JalneTiaServiceClient.InvokeRequest<InvoiceEntity>(request);
    }

    /// <summary>
    /// Sends the invoice's InvoiceSequence under "sequence", not its Id. This gives back a number
    /// obtained through GetNewInvoiceNumber.
    /// </summary>
    public static async Task ReturnInvoiceNumber(InvoiceEntity invoice)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.ReturnInvoiceNumber,
            Parameters = new { sequence = invoice.InvoiceSequence }
        };

        await JalneTiaServiceClient.InvokeRequest(request);
    }

    /// <summary>
    /// AppContext.Current.StaffMember is read when the call is made, so a current staff member must
    /// already be set.
    /// </summary>
    public static async Task<List<string>> GetRecentInvoiceNotes()
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.GetRecentInvoiceNoteNotes,
            Parameters = new { staffMemberId = AppContext.Current.StaffMember.Id }
        };

        return await JalneTiaServiceClient.InvokeRequest<List<string>>(request);
    }

    /// <summary>
    /// NumberOfAttempts = 1 makes a single try, and ShouldHandleException = false leaves failures
    /// to the tuple's WebExceptionWithReasonText for the caller to handle. The timeout is passed
    /// straight through.
    /// </summary>
    public static async Task<(ExportInvoiceResult result, WebExceptionWithReasonText? error)> ExportInvoice(InvoiceEntity invoice, TimeSpan? timeout)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.ExportInvoice,
            Parameters = new { invoiceId = invoice.Id },
            Timeout = timeout,
            NumberOfAttempts = 1,
            ShouldHandleException = false
        };

        return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<ExportInvoiceResult>(request);
    }

    /// <summary>
    /// Unlike the form helpers, there is no File.Exists check, so an existing file at filePath is
    /// downloaded again. The id goes out as lower-case "id". updateProgress may be left null.
    /// </summary>
    public static async Task<bool> PreviewInvoice(InvoiceEntity invoice, string filePath, Action<float> updateProgress = null)
    {
        DownloadNetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.PreviewInvoice,
            RequestMethod = HttpMethod.Get,
            Parameters = new { id = invoice.Id },
            Timeout = AppSettings.ServerTimeout,
            ProgressCallback = updateProgress
        };

        return await JalneTiaServiceClient.DownloadFile(request, filePath, false);
    }

    /// <summary>
    /// new { invoice.Id } creates a property named "Id" (capital I), which differs from Preview's
    /// "id".
    /// </summary>
    public static async Task<bool> PrintInvoice(InvoiceEntity invoice, string filePath, Action<float> updateProgress = null)
    {
        DownloadNetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.PrintInvoice,
            Parameters = new { invoice.Id },
            RequestMethod = HttpMethod.Get,
            Timeout = AppSettings.ServerTimeout,
            ProgressCallback = updateProgress
        };

        return await JalneTiaServiceClient.DownloadFile(request, filePath, false);
    }

    /// <summary>
    /// Gets customer invoice data compressed into single application state object
    /// </summary>
    /// <param name="customer">Customer.</param>
    /// <returns>CustomerInvoiceData.</returns>
    public static async Task<CustomerInvoiceData> GetCustomerInvoiceData(CustomerEntity customer)
    {
        // Only customer.Id is sent, under "customerId".
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.GetCustomerInvoiceData,
            Parameters = new { customerId = customer.Id }
        };

        return await JalneTiaServiceClient.InvokeRequest<CustomerInvoiceData>(request);
    }

    /// <summary>
    /// Only job.Id is sent, under "jobId"; the rest of the job is not read.
    /// </summary>
    public static async Task<JobEstimateData> GetJobEstimateData(JobEntity job)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.GetJobEstimateData,
            Parameters = new { jobId = job.Id }
        };

        return await JalneTiaServiceClient.InvokeRequest<JobEstimateData>(request);
    }

    /// <summary>
    /// Parameters is the raw Guid, not a wrapped object. The response is the refreshed
    /// InvoiceDetailData.
    /// </summary>
    public static async Task<InvoiceDetailData> MarkAsPrinted(InvoiceEntity invoice)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Invoice",
            OperationName = OperationNames.MarkAsPrinted,
            Parameters = invoice.Id
        };

        return await JalneTiaServiceClient.InvokeRequest<InvoiceDetailData>(request);
    }
}
