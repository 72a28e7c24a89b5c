/*
 * Fetches paged lists and single-item details of job, invoice and estimate templates. The three
 * list methods share one page-size constant and send it with the caller's search text and page
 * index. The three detail methods take a template entity and send only its Id. Each method builds
 * a NetworkRequest for its controller and operation and returns InvokeRequest's typed result.
 */
#pragma warning disable 1591

using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class TemplatesRequests
    {
        /// <summary>
        /// Page size sent by every list request in this class, so changing it changes all three
        /// lists at once; with the value 20, any pageIndex asks for pages of 20 items.
        /// </summary>
        public const int TemplateListPageSize = 20;

        /// <summary>
        /// Operation-name strings used by the requests below; here each value equals its constant's
        /// name.
        /// </summary>
        public struct OperationNames
        {
            public const string GetJobTemplateList = "GetJobTemplateList";
            public const string GetJobTemplateDetail = "GetJobTemplateDetail";
            public const string GetInvoiceTemplateList = "GetInvoiceTemplateList";
            public const string GetInvoiceTemplateDetail = "GetInvoiceTemplateDetail";
            public const string GetEstimateTemplateList = "GetEstimateTemplateList";
            public const string GetEstimateTemplateDetail = "GetEstimateTemplateDetail";
        }
                
        /// <summary>
        /// searchText and pageIndex are passed on without checks, and pageSize is always
        /// TemplateListPageSize.
        /// </summary>
        public static async Task<JobTemplateListData> GetJobTemplates(string searchText, int pageIndex)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "JobTemplate",
                OperationName = OperationNames.GetJobTemplateList,
                Parameters = new { searchText = searchText, pageSize = TemplateListPageSize, pageIndex = pageIndex }
            };
            return await JalneTiaServiceClient.InvokeRequest<JobTemplateListData>(networkRequest);
        }

        /// <summary>
        /// Only jobTemplate.Id is sent, so a null entity throws NullReferenceException before any
        /// request is made.
        /// </summary>
        public static async Task<JobTemplateDetailData> GetJobTemplateDetailData(JobTemplateEntity jobTemplate)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "JobTemplate",
                OperationName = OperationNames.GetJobTemplateDetail,
                Parameters = new { jobTemplateId = jobTemplate.Id }
            };
            return await JalneTiaServiceClient.InvokeRequest<JobTemplateDetailData>(networkRequest);
        }

        /// <summary>
        /// Has the same shape and paging as GetJobTemplates, sent to the InvoiceTemplate
        /// controller.
        /// </summary>
        public static async Task<InvoiceTemplateListData> GetInvoiceTemplates(string searchText, int pageIndex)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "InvoiceTemplate",
                OperationName = OperationNames.GetInvoiceTemplateList,
                Parameters = new { searchText = searchText, pageSize = TemplateListPageSize, pageIndex = pageIndex }
            };
            return await JalneTiaServiceClient.InvokeRequest<InvoiceTemplateListData>(networkRequest);
        }

        /// <summary>
        /// Sends only the entity's Id, under invoiceTemplateId; a null entity throws before any
        /// request is made.
        /// </summary>
        public static async Task<InvoiceTemplateDetailData> GetInvoiceTemplateData(InvoiceTemplateEntity invoiceTemplate)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "InvoiceTemplate",
                OperationName = OperationNames.GetInvoiceTemplateDetail,
                Parameters = new { invoiceTemplateId = invoiceTemplate.Id }
            };
            return await JalneTiaServiceClient.InvokeRequest<InvoiceTemplateDetailData>(networkRequest);
        }

        /// <summary>
        /// Has the same paging as the other two list methods, sent to the EstimateTemplate
        /// controller.
        /// </summary>
        public static async Task<EstimateTemplateListData> GetEstimateTemplates(string searchText, int pageIndex)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "EstimateTemplate",
                OperationName = OperationNames.GetEstimateTemplateList,
                Parameters = new { searchText = searchText, pageSize = TemplateListPageSize, pageIndex = pageIndex }
            };
            return await JalneTiaServiceClient.InvokeRequest<EstimateTemplateListData>(networkRequest);
        }

        /// <summary>
        /// Sends only the entity's Id, under estimateTemplateId, following the pattern of the other
        /// detail methods.
        /// </summary>
        public static async Task<EstimateTemplateDetailData> GetEstimateTemplateDetailData(EstimateTemplateEntity estimateTemplate)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "EstimateTemplate",
                OperationName = OperationNames.GetEstimateTemplateDetail,
                Parameters = new { estimateTemplateId = estimateTemplate.Id }
            };
            return await JalneTiaServiceClient.InvokeRequest<EstimateTemplateDetailData>(networkRequest);
        }
    }
}
