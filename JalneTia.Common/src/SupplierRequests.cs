/*
 * Builds supplier requests for the server's Supplier controller: a paged list, one supplier's
 * detail and recent notes. Each method returns the InvokeRequest task directly, without awaiting
 * it or attaching the reply to a domain context.
 */
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class SupplierRequests
    {
        public struct OperationNames
        {
            public const string GetSupplierList = "GetSupplierList";
            public const string GetSupplierDetail = "GetSupplierDetail";
            public const string GetRecentSupplierNotes = "GetRecentSupplierNotes";
        }

        public const int SupplierListPageSize = 20;

        /// <summary>
        /// pageSize defaults to SupplierListPageSize (20); the filter and search query are sent as
        /// given.
        /// </summary>
        public static Task<SupplierListData> GetSupplierList(SupplierListFilter settingsFilter, string searchQuery, int pageIndex, int pageSize = SupplierListPageSize)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Supplier",
                OperationName = "GetSupplierList",
                Parameters = new { Filter = settingsFilter, SearchQuery = searchQuery, PageSize = pageSize, PageIndex = pageIndex }
            };

            return JalneTiaServiceClient.InvokeRequest<SupplierListData>(networkRequest);
        }

        /// <summary>
        /// Only supplier.Id is sent, so supplier must not be null.
        /// </summary>
        public static Task<SupplierDetailData> GetSupplierDetail(SupplierEntity supplier)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Supplier",
                OperationName = "GetSupplierDetail",
                Parameters = new { SupplierId = supplier.Id }
            };

            return JalneTiaServiceClient.InvokeRequest<SupplierDetailData>(networkRequest);
        }

        /// <summary>
        /// Notes are requested for the current staff member, read from
        /// AppContext.Current.StaffMember.Id, which must be set.
        /// </summary>
        public static Task<List<string>> GetRecentSupplierNotes()
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Supplier",
                OperationName = "GetRecentSupplierNotes",
                Parameters = new { StaffMemberId = AppContext.Current.StaffMember.Id }
            };

            return JalneTiaServiceClient.InvokeRequest<List<string>>(networkRequest);
        }
    }
}
