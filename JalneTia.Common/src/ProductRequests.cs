/*
 * Builds paged list and detail requests for products, which go to the "Product" controller, and
 * for kits, which go to the "BOM" controller, and returns the typed data JalneTiaServiceClient
 * gives back. Paging uses ProductRequestPageSize: the product list and group calls let the caller
 * override it, while the group-member and kit calls always send it. Some methods return the
 * client's task directly and others await it. An exception thrown while building a request
 * surfaces at the call in the first kind and inside the returned task in the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class ProductRequests
    {
        public struct OperationNames
        {
            public const string GetProductList = "GetProductList";
            public const string GetProductGroups = "GetProductGroups";
            public const string GetProductsForGroup = "GetProductsForGroup";
            public const string GetDefaultSupplierProductLists = "GetDefaultSupplierProductLists";
            public const string ImportDefaultSupplierProductLists = "ImportDefaultSupplierProductLists";
            public const string GetBOMGroups = "GetBOMGroups";
            public const string GetKitsForGroup = "GetKitsForGroup";
            public const string GetKitDetailData = "GetKitDetailData";
        }

        /// <summary>
        /// Items per page, 20, sent with every paged request unless GetProductList or
        /// GetProductGroups is given another pageSize.
        /// </summary>
        public const int ProductRequestPageSize = 20;

        public static Task<ProductData> GetProductList(ProductListFilter filter, string searchQuery, int pageIndex, int pageSize = ProductRequestPageSize)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Product",
                OperationName = OperationNames.GetProductList,
                Parameters = new
                {
                    filter,
                    searchQuery,
                    pageSize,
                    pageIndex
                }
            };

            return JalneTiaServiceClient.InvokeRequest<ProductData>(networkRequest);
        }

        public static Task<ProductGroupData> GetProductGroups(ProductListFilter filter, string searchQuery, int pageIndex, int pageSize = ProductRequestPageSize)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Product",
                OperationName = OperationNames.GetProductGroups,
                Parameters = new
                {
                    filter,
                    searchQuery,
                    pageSize,
                    pageIndex
                }
            };

            return JalneTiaServiceClient.InvokeRequest<ProductGroupData>(networkRequest);
        }

        public static async Task<ProductData> GetProductsForGroup(ProductGroupEntity productGroup, string searchQuery, int pageIndex)
        {
            // productGroup.Id is sent under the member name Id. A null productGroup throws here,
            // and because the method is async the error ends up in the returned task.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Product",
                OperationName = OperationNames.GetProductsForGroup,
                Parameters = new
                {
                    productGroup.Id,
                    searchQuery,
                    pageSize = ProductRequestPageSize,
                    pageIndex
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<ProductData>(networkRequest);
        }

        public static Task<List<DefaultSupplierProductList>> GetDefaultSupplierProductLists()
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Product",
                OperationName = OperationNames.GetDefaultSupplierProductLists
            };

            return JalneTiaServiceClient.InvokeRequest<List<DefaultSupplierProductList>>(networkRequest);
        }

        public static Task<bool> ImportDefaultSupplierProductLists(IEnumerable<Guid> supplierProductListIds)
        {
            // ToList copies the ids into a list before sending, so later changes to the source do
            // not affect the request. A null collection throws ArgumentNullException at this call,
            // not inside the task.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Product",
                OperationName = OperationNames.ImportDefaultSupplierProductLists,
                Parameters = supplierProductListIds.ToList()
            };

            return JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// BOM groups go to the "BOM" controller but still use the product page size.
        /// </summary>
        public static async Task<BOMGroupData> GetBOMGroups(string searchQuery, int pageIndex)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "BOM",
                OperationName = OperationNames.GetBOMGroups,
                Parameters = new
                {
                    searchQuery,
                    pageSize = ProductRequestPageSize,
                    pageIndex
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<BOMGroupData>(networkRequest);
        }

        public static async Task<BOMData> GetKitsForGroup(BOMGroupEntity bomGroup, string searchQuery, int pageIndex)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "BOM",
                OperationName = OperationNames.GetKitsForGroup,
                Parameters = new
                {
                    bomGroup.Id,
                    searchQuery,
                    pageSize = ProductRequestPageSize,
                    pageIndex
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<BOMData>(networkRequest);
        }

        public static async Task<BOMData> GetSelectedKit(BOMEntity selectedBom)
        {
            // The kit id is sent under KitId, not Id as in the group calls, so the name must match
            // the server's kit detail action.
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "BOM",
                OperationName = OperationNames.GetKitDetailData,
                Parameters = new
                {
                    KitId = selectedBom.Id
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<BOMData>(networkRequest);
        }
    }
}
