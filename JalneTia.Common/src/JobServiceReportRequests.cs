/*
 * Turns each job service report action into a request for the "JobServiceReport" controller and
 * returns whatever JalneTiaServiceClient yields for it. No state is kept between calls, so they
 * can run in any order. Most actions go through InvokeRequest and return data, a number or a flag.
 * Print and Preview instead stream a document to a caller-chosen path through DownloadFile and
 * report progress through the given callback. They return true at once when that path already
 * holds a file.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace JalneTia
{
    /// <summary>
    /// Static wrappers that build requests for the JobServiceReport controller and send them
    /// through JalneTiaServiceClient; each call awaits one server round trip.
    /// </summary>
    public class JobServiceReportRequests
    {
        /// <summary>
        /// Operation strings sent to the server; they must match its action names. GetReportNumber
        /// and RevertReportNumber below use nameof instead, which gives the same text as these
        /// constants, so renaming either method would also change the operation it sends.
        /// </summary>
        public struct OperationNames
        {
            public const string GetReportNumber = "GetReportNumber";
            public const string RevertReportNumber = "RevertReportNumber";
            public const string GetDetail = "GetJobServiceReportDetail";
            public const string Print = "PrintJobServiceReport";
            public const string Preview = "PreviewJobServiceReport";
            public const string Approve = "ApproveJobServiceReport";
            public const string CopyAttachments = "CopyAttachments";
        }

        public static async Task<SequencedNumber> GetReportNumber()
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "JobServiceReport",
                OperationName = nameof(GetReportNumber)
            };

            return await JalneTiaServiceClient.InvokeRequest<SequencedNumber>(networkRequest);
        }

        /// <summary>
        /// The anonymous member name sequenceNumber becomes the parameter name the server receives,
        /// so it must stay spelled this way.
        /// </summary>
        public static async Task<bool> RevertReportNumber(int? sequenceNumber)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "JobServiceReport",
                OperationName = nameof(RevertReportNumber),
                Parameters = new { sequenceNumber }
            };

            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        public static async Task<JobServiceReportData> GetJobServiceReportData(Guid jobServiceReportId)
        {
            // The id is sent as its string form under jobServiceReportId. Print sends the Guid
            // itself under the same name, and Preview sends it under id, so each key must match
            // what its own action expects.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "JobServiceReport",
                OperationName = OperationNames.GetDetail,
                Parameters = new { jobServiceReportId = jobServiceReportId.ToString() }
            };

            return await JalneTiaServiceClient.InvokeRequest<JobServiceReportData>(networkRequest);

        }

        public static async Task<JobServiceReportData> Approve(Guid jobServiceReportId)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "JobServiceReport",
                OperationName = OperationNames.Approve,
                Parameters = new { jobServiceReportId = jobServiceReportId.ToString() }
            };

            return await JalneTiaServiceClient.InvokeRequest<JobServiceReportData>(networkRequest);
        }

        public static async Task<bool> Print(Guid jobServiceReportId, string filePath, Action<float> updateLoadingProgress)
        {
            // An existing file counts as done: its contents are not checked and nothing is
            // downloaded, so a caller that wants a fresh copy must remove the file first.
            if (File.Exists(filePath))
            {
                return true;
            }
            // Save the file before printing for better cancelation process when clicked Cancel on print dialog
            var networkRequest = new DownloadNetworkRequest
            {
                ControllerName = "JobServiceReport",
                OperationName = OperationNames.Print,
                Parameters = new { jobServiceReportId },
                Timeout = AppSettings.ServerTimeout,
                ProgressCallback = updateLoadingProgress
            };
            return await JalneTiaServiceClient.DownloadFile(networkRequest, filePath, false);
        }

        public static async Task<bool> Preview(Guid jobServiceReportId, string filePath, Action<float> updateLoadingProgress)
        {
            if (File.Exists(filePath))
            {
                return true;
            }
            // Unlike Print, this sets GET explicitly, whereas Print leaves RequestMethod at the
            // request's default.
            var networkRequest = new DownloadNetworkRequest
            {
                ControllerName = "JobServiceReport",
                OperationName = OperationNames.Preview,
                Parameters = new { id = jobServiceReportId },
                RequestMethod = HttpMethod.Get,
                Timeout = AppSettings.ServerTimeout,
                ProgressCallback = updateLoadingProgress
            };
            return await JalneTiaServiceClient.DownloadFile(networkRequest, filePath, false);
        }

        public static async Task<JobServiceReportData> CopyAttachments(IEnumerable<JobServiceReportCopyAttachmentIdentifier> attachmentToCopy)
        {
            // The collection is sent as the whole parameter body rather than wrapped in a named
            // member.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "JobServiceReport",
                OperationName = OperationNames.CopyAttachments,
                Parameters = attachmentToCopy
            };

            return await JalneTiaServiceClient.InvokeRequest<JobServiceReportData>(networkRequest);
        }
    }
}
