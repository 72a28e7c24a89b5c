using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    /// <summary>
    /// Static helpers for the "Attachment" controller's metadata requests (the files themselves
    /// come through AttachmentHelper).
    /// </summary>
    public class AttachmentRequests
    {
        public struct OperationNames
        {
            public const string GetAttachmentInfo = "GetAttachmentInfo";
        }

        /// <summary>
        /// The name and size of the file the server would send for the attachment; null when it is
        /// not found or the request failed.
        /// </summary>
        public static Task<AttachmentInfo> GetAttachmentInfo(AttachmentType attachmentType, Guid attachmentId)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = ApiControllers.Attachment,
                OperationName = OperationNames.GetAttachmentInfo,
                Parameters = new { AttachmentType = attachmentType, AttachmentId = attachmentId }
            };

            return JalneTiaServiceClient.InvokeRequest<AttachmentInfo>(networkRequest);
        }
    }

    /// <summary>
    /// An attachment's file as the server describes it; FileSize is in bytes.
    /// </summary>
    public class AttachmentInfo
    {
        public string FileName { get; set; }
        public int? FileSize { get; set; }
        public string DisplayName { get; set; }
    }
}
