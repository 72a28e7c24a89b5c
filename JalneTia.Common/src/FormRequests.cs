/*
 * Builds requests for the "Form" controller and passes each one to JalneTiaServiceClient,
 * returning whatever the client yields. The methods are independent and share only the
 * OperationNames strings. GetFormSerialNumber and RevertFormSerialSequence work as a pair: a
 * serial handed out for a staff member is sent back later with that same staff member id. Print
 * and Preview check the target path first and return true without any network call when a file is
 * already there.
 */
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia;

/// <summary>
/// Static helpers that build "Form" controller requests and hand them to JalneTiaServiceClient;
/// they hold no state of their own.
/// </summary>
public class FormRequests
{
    /// <summary>
    /// These strings go out as each request's OperationName. Several differ from the member name:
    /// Print sends "PrintForm", Preview sends "PreviewForm", Approve sends "ApproveForm" and
    /// ManuallyMarkAsSent sends "MarkAsSent". The string value, not the member name, is what goes
    /// into the request.
    /// </summary>
    public struct OperationNames
    {
        public const string GetNewFormSerialNumber = "GetNewFormSerialNumber";
        public const string RevertFormSerialNumber = "RevertFormSerialNumber";
        public const string GenerateNewFormTemplate = "GenerateNewFormTemplate";
        public const string GetFormDetail = "GetFormDetail";
        public const string Print = "PrintForm";
        public const string Preview = "PreviewForm";
        public const string UploadFormAttachment = "UploadFormAttachment";
        public const string DownloadFormAttachment = "DownloadFormAttachment";
        public const string ManuallyMarkAsSent = "MarkAsSent";
        public const string Approve = "ApproveForm";
    }
    
    /// <summary>
    /// The form id is sent as a bare string in Parameters, not wrapped in an object as Print and
    /// Preview do.
    /// </summary>
    public static async Task<FormDetailData> GetFormDetail(Guid formId)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.GetFormDetail,
            Parameters = formId.ToString()
        };

        return await JalneTiaServiceClient.InvokeRequest<FormDetailData>(request);
    }

    /// <summary>
    /// The task is returned without awaiting. The tuple carries the template result, or a
    /// WebExceptionWithReasonText that the caller must inspect. The anonymous object's property
    /// names (schemaVersion, templateTypeId, jobId) are the parameter names sent.
    /// </summary>
    public static Task<(GenerateNewFormTemplateResult templateResult, WebExceptionWithReasonText? error)> GenerateNewFormTemplate(Guid templateTypeId, Guid jobId, int schemaVersion)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.GenerateNewFormTemplate,
            Parameters = new { schemaVersion, templateTypeId, jobId }
        };

        return JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<GenerateNewFormTemplateResult>(request);
    }

    /// <summary>
    /// The staff member id goes out as a plain string. The serial returned here is the value
    /// RevertFormSerialSequence expects back.
    /// </summary>
    public static async Task<string> GetFormSerialNumber(Guid staffMemberId)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.GetNewFormSerialNumber,
            Parameters = staffMemberId.ToString()
        };

        return await JalneTiaServiceClient.InvokeRequest<string>(request);
    }

    /// <summary>
    /// Pass the same staffMemberId and the exact serialNumber that GetFormSerialNumber returned.
    /// Nothing is returned; the call is only awaited.
    /// </summary>
    public static async Task RevertFormSerialSequence(Guid staffMemberId, string serialNumber)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.RevertFormSerialNumber,
            Parameters = new CertificateRevertSequenceQueryParams
            {
                StaffMemberId = staffMemberId,
                SerialNumber = serialNumber
            }
        };

        await JalneTiaServiceClient.InvokeRequest(request);
    }

    /// <summary>
    /// Any file already at filePath counts as success, so an older print is reused as is. To get a
    /// fresh copy, the file must be removed first.
    /// </summary>
    public static Task<bool> Print(Guid formId, string filePath)
    {
        if (File.Exists(filePath))
            return Task.FromResult(true);

        DownloadNetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.Print,
            Parameters = new { formId },
            Timeout = AppSettings.ServerTimeout
        };

        return JalneTiaServiceClient.DownloadFile(request, filePath, false);
    }

    /// <summary>
    /// Follows the same path as Print, including the early return when the file exists, but sends
    /// the Preview operation.
    /// </summary>
    public static Task<bool> Preview(Guid formId, string filePath)
    {
        if (File.Exists(filePath))
            return Task.FromResult(true);

        DownloadNetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.Preview,
            Parameters = new { formId },
            Timeout = AppSettings.ServerTimeout
        };

        return JalneTiaServiceClient.DownloadFile(request, filePath, false);
    }

    /// <summary>
    /// An upload is sent as a DownloadNetworkRequest so that ProgressCallback can carry the
    /// caller's progress updates. The FormUploadFile object itself is the Parameters payload.
    /// </summary>
    public static async Task<bool> UploadFormAttachment(FormUploadFile request, Action<float> updateLoadingProgress)
    {
        DownloadNetworkRequest networkRequest = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.UploadFormAttachment,
            Parameters = request,
            ProgressCallback = updateLoadingProgress,
        };

        return await JalneTiaServiceClient.InvokeRequest(networkRequest);
    }

    /// <summary>
    /// Uses GET with the FormFileInfo as parameters. The file comes back as an in-memory byte array
    /// paired with a success flag, instead of being written to a path.
    /// </summary>
    public static async Task<(bool success, byte[] fileBytes)> DownloadFormAttachment(FormFileInfo request)
    {
        DownloadNetworkRequest networkRequest = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.DownloadFormAttachment,
            RequestMethod = HttpMethod.Get,
            Parameters = request,
        };

        return await JalneTiaServiceClient.DownloadFileAsByte(networkRequest, false);
    }

    /// <summary>
    /// The property is named FormId (capitalised), unlike the lower-case names in Print and
    /// Preview. The updated FormDetailData is returned so the caller can refresh its copy.
    /// </summary>
    public static Task<FormDetailData> ManuallyMarkAsSent(Guid formId)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.ManuallyMarkAsSent,
            Parameters = new { FormId = formId }
        };

        return JalneTiaServiceClient.InvokeRequest<FormDetailData>(request);
    }

    /// <summary>
    /// Sends the same FormId shape as ManuallyMarkAsSent and also returns the refreshed
    /// FormDetailData.
    /// </summary>
    public static Task<FormDetailData> Approve(Guid formId)
    {
        NetworkRequest request = new()
        {
            ControllerName = "Form",
            OperationName = OperationNames.Approve,
            Parameters = new { FormId = formId }
        };

        return JalneTiaServiceClient.InvokeRequest<FormDetailData>(request);
    }
}
