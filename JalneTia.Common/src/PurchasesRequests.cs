/*
 * Wraps the server's PurchaseOrder and SupplierInvoice controller operations as static async
 * calls. Each method fills a NetworkRequest, or a DownloadNetworkRequest for printing, with a
 * controller name, an operation name from the nested OperationNames struct and a parameter object.
 * It then awaits JalneTiaServiceClient and returns that call's result unchanged. No state is kept
 * between calls, so the methods can be called in any order. The two list methods share one page
 * size.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class PurchasesRequests
    {
        /// <summary>
        /// Sent as PageSize by both GetPurchaseOrderList and GetSupplierInvoiceList, so changing it
        /// changes the paging of both lists at once.
        /// </summary>
        public const int PurchaseListPageSize = 20;

        /// <summary>
        /// Only Id is read from the entity, so a null purchaseOrder throws NullReferenceException
        /// while the request is built, before anything is sent.
        /// </summary>
        public static async Task<PurchaseOrderDetailData> GetPurchaseOrderDetail(PurchaseOrderEntity purchaseOrder)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "PurchaseOrder",
                OperationName = OperationNames.GetPurchaseOrderDetail,
                Parameters = new
                {
                    purchaseOrder.Id
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<PurchaseOrderDetailData>(networkRequest);
        }

        /// <summary>
        /// Sets no Parameters, so the request carries nothing beyond the controller and operation
        /// names.
        /// </summary>
        public static async Task<SequencedNumber> GetNewSequencedNumber()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "PurchaseOrder",
                OperationName = OperationNames.GetNewPurchaseOrderNumber
            };
            return await JalneTiaServiceClient.InvokeRequest<SequencedNumber>(networkRequest);
        }

        /// <summary>
        /// Filter, search text and page index are passed through as given; only the page size is
        /// fixed here, from PurchaseListPageSize.
        /// </summary>
        public static async Task<PurchaseOrderListData> GetPurchaseOrderList(PurchaseOrderListFilter purchaseOrderListFilter, string searchQuery, int pageIndex)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "PurchaseOrder",
                OperationName = OperationNames.GetPurchaseOrderList,
                Parameters = new
                {
                    Filter = purchaseOrderListFilter,
                    SearchQuery = searchQuery,
                    PageSize = PurchaseListPageSize,
                    PageIndex = pageIndex
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<PurchaseOrderListData>(networkRequest);
        }
        
        /// <summary>
        /// Sends PurchaseOrderSequence rather than Id, unlike the other purchase order calls.
        /// Awaits the non-generic InvokeRequest and drops whatever value it yields, so callers only
        /// learn that the call finished.
        /// </summary>
        public static async Task ReturnPurchaseOrderNumber(PurchaseOrderEntity purchaseOrder)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "PurchaseOrder",
                OperationName = OperationNames.ReturnPurchaseOrderNumber,
                Parameters = new
                {
                    purchaseOrder.PurchaseOrderSequence
                }
            };
            await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// The staff member id is read from AppContext.Current at call time, so a current staff
        /// member must be set before calling or the property chain throws.
        /// </summary>
        public static async Task<List<string>> GetRecentPurchaseOrderNotes()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "PurchaseOrder",
                OperationName = OperationNames.GetRecentPurchaseOrderNoteNotes,
                Parameters = new
                {
                    StaffMemberId = AppContext.Current.StaffMember.Id
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<List<string>>(networkRequest);
        }

        /// <summary>
        /// Uses DownloadNetworkRequest with an explicit GET and AppSettings.ServerTimeout, and the
        /// response is written to filePath. The returned bool is whatever DownloadFile reports.
        /// </summary>
        public static async Task<bool> PrintPurchaseOrder(string filePath, PurchaseOrderEntity purchaseOrder)
        {
            var networkRequest = new DownloadNetworkRequest {
                ControllerName = "PurchaseOrder",
                OperationName = OperationNames.PrintPurchaseOrder,
                RequestMethod = HttpMethod.Get,
                Parameters = new {
                    PurchaseOrderId = purchaseOrder.Id
                },
                Timeout = AppSettings.ServerTimeout
            };
            return await JalneTiaServiceClient.DownloadFile(networkRequest, filePath, false);
        }

        /// <summary>
        /// Same request shape as GetPurchaseOrderList but sent to the SupplierInvoice controller,
        /// so both list screens page in steps of PurchaseListPageSize.
        /// </summary>
        public static async Task<SupplierInvoiceListData> GetSupplierInvoiceList(SupplierInvoiceListFilter supplierInvoiceListFilter, string searchQuery, int pageIndex)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "SupplierInvoice",
                OperationName = OperationNames.GetSupplierInvoiceList,
                Parameters = new
                {
                    Filter = supplierInvoiceListFilter,
                    SearchQuery = searchQuery,
                    PageSize = PurchaseListPageSize,
                    PageIndex = pageIndex
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<SupplierInvoiceListData>(networkRequest);
        }

        /// <summary>
        /// Takes the Guid directly instead of an entity, so the caller does not need a loaded
        /// SupplierInvoiceEntity.
        /// </summary>
        public static async Task<SupplierInvoiceDetailData> GetSupplierInvoiceDetail(Guid supplierInvoiceId)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "SupplierInvoice",
                OperationName = OperationNames.GetSupplierInvoiceDetail,
                Parameters = new
                {
                    SupplierInvoiceId = supplierInvoiceId
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<SupplierInvoiceDetailData>(networkRequest);
        }

        /// <summary>
        /// Sends the supplier id, the invoice's own id and its invoice number, with
        /// lower-camel-case names unlike the other requests. The answer comes back in the same list
        /// type as GetSupplierInvoiceList.
        /// </summary>
        public static async Task<SupplierInvoiceListData> GetDuplicateSupplierInvoice(SupplierInvoiceEntity supplierInvoice)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "SupplierInvoice",
                OperationName = OperationNames.GetDuplicateSupplierInvoice,
                Parameters = new
                {
                    supplierId = supplierInvoice.SupplierId,
                    supplierInvoiceId = supplierInvoice.Id,
                    invoiceNumber = supplierInvoice.InvoiceNumber
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<SupplierInvoiceListData>(networkRequest);
        }

        public static async Task<List<string>> GetRecentSupplierInvoiceNotes()
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "SupplierInvoice",
                OperationName = OperationNames.GetRecentSupplierInvoiceNoteNotes,
                Parameters = new
                {
                    StaffMemberId = AppContext.Current.StaffMember.Id
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<List<string>>(networkRequest);
        }

        /// <summary>
        /// The caller's nullable timeout is passed straight through. ShouldHandleException is false
        /// and NumberOfAttempts is 1, so a failed export is tried only once. Any failure detail
        /// comes back in the tuple's nullable second element, which callers need to check.
        /// </summary>
        public static async Task<(ExportSupplierInvoiceResult, WebExceptionWithReasonText?)> ExportSupplierInvoice(
            SupplierInvoiceEntity supplierInvoice, TimeSpan? timeout)
        {
            var networkRequest = new NetworkRequest {
                ControllerName = "SupplierInvoice",
                OperationName = OperationNames.ExportSupplierInvoice,
                Parameters = new
                {
                    SupplierInvoiceId = supplierInvoice.Id
                },
                Timeout = timeout, 
                ShouldHandleException = false,
                NumberOfAttempts = 1
            };
            return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<ExportSupplierInvoiceResult>(networkRequest);
        }

        /// <summary>
        /// Parameters is the bare Guid rather than an anonymous object, the same style as
        /// GetScheduleItemByEntityMappingId.
        /// </summary>
        public static async Task<SupplierInvoiceLineEntity> GetSupplierInvoiceLine(Guid supplierInvoiceLineId)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "SupplierInvoice",
                OperationName = OperationNames.GetSupplierInvoiceLine,
                Parameters = supplierInvoiceLineId
            };
            return await JalneTiaServiceClient.InvokeRequest<SupplierInvoiceLineEntity>(networkRequest);
        }
        
        #region Constants

        /// <summary>
        /// Each constant's value equals its name and is sent as the request's OperationName, so
        /// editing a value changes which server operation is called.
        /// </summary>
        public struct OperationNames
        {
            public const string GetPurchaseOrderList               = "GetPurchaseOrderList";
            public const string GetPurchaseOrderDetail             = "GetPurchaseOrderDetail";
            public const string GetNewPurchaseOrderNumber          = "GetNewPurchaseOrderNumber";
            public const string ReturnPurchaseOrderNumber          = "ReturnPurchaseOrderNumber";
            public const string GetRecentPurchaseOrderNoteNotes    = "GetRecentPurchaseOrderNoteNotes";
            public const string PrintPurchaseOrder                 = "PrintPurchaseOrder";
            public const string GetSupplierInvoiceList             = "GetSupplierInvoiceList";
            public const string GetSupplierInvoiceDetail           = "GetSupplierInvoiceDetail";
            public const string GetDuplicateSupplierInvoice        = "GetDuplicateSupplierInvoice";
            public const string GetRecentSupplierInvoiceNoteNotes  = "GetRecentSupplierInvoiceNoteNotes";
            public const string ExportSupplierInvoice              = "ExportSupplierInvoice";
            public const string GetSupplierInvoiceLine             = "GetSupplierInvoiceLine";
        }

        #endregion
    }
}
