/*
 * Wraps the server's search operations in static async methods. Each builds a NetworkRequest
 * naming a controller, an operation and the search text, sends it through
 * JalneTiaServiceClient.InvokeRequest, and turns the reply into entities. Most replies arrive in a
 * list-data wrapper that is passed to AttachToDomainContext with MellatraDomainContext.Default
 * before its Attached collection is copied into a new List. Suppliers go through the context's
 * Suppliers.AttachAll instead, and products come back as the whole paged ProductData. In these
 * entity searches a null reply is returned as null. Address search first asks
 * ServiceManager.Current.PlacesService and only then falls back to the server's Mapping
 * controller.
 */
using System.Collections;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class SearchRequests
    {
        /// <summary>
        /// Number of products asked for per page; SearchForProduct sends it as PageSize alongside
        /// the caller's page index.
        /// </summary>
        public const int PageSize = 20;

        /// <summary>
        /// Operation names the server understands. The methods below write the same strings as
        /// literals in OperationName, so renaming an operation means changing both places.
        /// </summary>
        public struct OperationNames
        {
            public const string SearchCustomers = "SearchCustomers";
            public const string SearchSuppliers = "SearchSuppliers";
            public const string SearchProducts = "SearchProducts";
            public const string SearchKits = "SearchKits";
            public const string SearchJobs = "SearchJobs";
            public const string SearchInvoices = "SearchInvoices";
            public const string SearchEstimates = "SearchEstimates";
            public const string SearchPurchaseOrders = "SearchPurchaseOrders";
            public const string SearchSupplierInvoices = "SearchSupplierInvoices";
            public const string SearchForAddress = "SearchForAddress";
            public const string FetchAutoCompleteAddresses = "FetchAutoCompleteAddresses";
            public const string FetchAddressDetail = "FetchAddressDetail";
            public const string SearchJobTemplates = "SearchJobTemplates";
            public const string SearchInvoiceTemplates = "SearchInvoiceTemplates";
            public const string SearchEstimateTemplates = "SearchEstimateTemplates";
        }

        /// <summary>
        /// Searches kits through the BOM controller; the reply type is BOMData and the result comes
        /// from its AttachedBOMs.
        /// </summary>
        public static async Task<List<BOMEntity>> SearchForBOM(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "BOM",
                OperationName = "SearchKits",
                Parameters = new { SearchText = searchText }
            };

            var kits = await JalneTiaServiceClient.InvokeRequest<BOMData>(networkRequest);
            // A null reply is handed back as null rather than as an empty list, so callers must
            // check for null separately from "no matches".
            if (kits == null)
                return null;

            // Attachment comes before AttachedBOMs is read, the same attach-then-read order every
            // wrapped search here keeps. ToList gives the caller its own List, a snapshot of the
            // collection at this point.
            kits.AttachToDomainContext(MellatraDomainContext.Default);

            return kits.AttachedBOMs.ToList();
        }

        public static async Task<List<JobEntity>> SearchForJob(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Job",
                OperationName = "SearchJobs",
                Parameters = new { SearchText = searchText }
            };

            var jobs = await JalneTiaServiceClient.InvokeRequest<JobListData>(networkRequest);
            if (jobs == null)
                return null;

            // Unlike the other searches, jobs pass false as a second argument to
            // AttachToDomainContext.
            jobs.AttachToDomainContext(MellatraDomainContext.Default, false);

            return jobs.AttachedJobs.ToList();
        }

        public static async Task<List<InvoiceEntity>> SearchForInvoice(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Invoice",
                OperationName = "SearchInvoices",
                Parameters = new { SearchText = searchText }
            };

            var invoices = await JalneTiaServiceClient.InvokeRequest<InvoiceListData>(networkRequest);
            if (invoices == null)
                return null;

            invoices.AttachToDomainContext(MellatraDomainContext.Default);

            return invoices.AttachedInvoices.ToList();
        }

        public static async Task<List<EstimateEntity>> SearchForEstimate(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Estimate",
                OperationName = "SearchEstimates",
                Parameters = new { SearchText = searchText }
            };

            var estimates = await JalneTiaServiceClient.InvokeRequest<EstimateListData>(networkRequest);
            if (estimates == null)
                return null;

            estimates.AttachToDomainContext(MellatraDomainContext.Default);

            return estimates.AttachedEstimates.ToList();
        }

        public static async Task<List<PurchaseOrderEntity>> SearchForPurchaseOrder(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "PurchaseOrder",
                OperationName = "SearchPurchaseOrders",
                Parameters = new { SearchText = searchText }
            };

            var purchaseOrders = await JalneTiaServiceClient.InvokeRequest<PurchaseOrderListData>(networkRequest);
            if (purchaseOrders == null)
                return null;

            purchaseOrders.AttachToDomainContext(MellatraDomainContext.Default);

            return purchaseOrders.AttachedPurchaseOrders.ToList();
        }

        public static async Task<List<SupplierInvoiceEntity>> SearchForSupplierInvoice(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "SupplierInvoice",
                OperationName = "SearchSupplierInvoices",
                Parameters = new { SearchText = searchText }
            };

            var supplierInvoices = await JalneTiaServiceClient.InvokeRequest<SupplierInvoiceListData>(networkRequest);
            if (supplierInvoices == null)
                return null;

            supplierInvoices.AttachToDomainContext(MellatraDomainContext.Default);

            return supplierInvoices.AttachedSupplierInvoices.ToList();
        }

        /// <summary>
        /// Unlike the entity searches, this never returns null. Short input gives an empty list, as
        /// does an empty or null answer from both sources.
        /// </summary>
        public static async Task<List<GeoAddress>> SearchForAddress(string searchText)
        {
            // Texts shorter than three characters return an empty list without any request: "ab"
            // gives an empty list, "abc" goes on. A null searchText throws on Length, so callers
            // must pass a string.
            if (searchText.Length < 3)
            {
                return new List<GeoAddress>();
            }

            // Results from the places service are returned as they are, even when their
            // ShortAddress is blank.
            var searchResult = await ServiceManager.Current.PlacesService.SearchForAddressAsync(searchText);

            // Only a null or empty answer triggers the fallback to the server search; a null
            // fallback reply becomes an empty list through the ?? step.
            if (searchResult == null || !searchResult.Any())
            {
                searchResult = ((await SearchForAddressFromMellatraAPI(searchText)) ?? Enumerable.Empty<GeoAddress>()).ToList();

                // In fallback results, a blank ShortAddress is filled with the part of
                // FormattedAddress before its first comma: "12 High St, Springfield" gives "12
                // High St".
                foreach (var item in searchResult.Where(p => string.IsNullOrWhiteSpace(p.ShortAddress)))
                {
                    var firstSplit = item.FormattedAddress.IndexOf(',');
                    // An address without any comma keeps its blank ShortAddress.
                    if (firstSplit < 0)
                    {
                        continue;
                    }

                    item.ShortAddress = item.FormattedAddress.Substring(0, firstSplit);
                }
            }

            return searchResult;
        }

        /// <summary>
        /// Sends ResultLimit 5 to the Mapping controller and returns the reply as received,
        /// possibly null, without attaching it to a domain context.
        /// </summary>
        public static async Task<List<GeoAddress>> SearchForAddressFromMellatraAPI(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Mapping",
                OperationName = "SearchForAddress",
                Parameters = new { SearchText = searchText, ResultLimit = 5 }
            };

            return await JalneTiaServiceClient.InvokeRequest<List<GeoAddress>>(networkRequest);
        }

        /// <summary>
        /// The three template searches share one shape; each reads AttachedTemplates from its own
        /// list-data type.
        /// </summary>
        public static async Task<List<JobTemplateEntity>> SearchForJobTemplate(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "JobTemplate",
                OperationName = "SearchJobTemplates",
                Parameters = new { SearchText = searchText }
            };

            var jobTemplates = await JalneTiaServiceClient.InvokeRequest<JobTemplateListData>(networkRequest);
            if (jobTemplates == null)
                return null;

            jobTemplates.AttachToDomainContext(MellatraDomainContext.Default);

            return jobTemplates.AttachedTemplates.ToList();
        }

        public static async Task<List<InvoiceTemplateEntity>> SearchForInvoiceTemplate(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "InvoiceTemplate",
                OperationName = "SearchInvoiceTemplates",
                Parameters = new { SearchText = searchText }
            };

            var invoiceTemplates = await JalneTiaServiceClient.InvokeRequest<InvoiceTemplateListData>(networkRequest);
            if (invoiceTemplates == null)
                return null;

            invoiceTemplates.AttachToDomainContext(MellatraDomainContext.Default);

            return invoiceTemplates.AttachedTemplates.ToList();
        }

        public static async Task<List<EstimateTemplateEntity>> SearchForEstimateTemplate(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "EstimateTemplate",
                OperationName = "SearchEstimateTemplates",
                Parameters = new { SearchText = searchText }
            };

            var estimateTemplates = await JalneTiaServiceClient.InvokeRequest<EstimateTemplateListData>(networkRequest);
            if (estimateTemplates == null)
                return null;

            estimateTemplates.AttachToDomainContext(MellatraDomainContext.Default);

            return estimateTemplates.AttachedTemplates.ToList();
        }

        /// <summary>
        /// Customers come back in CustomerData and are read from AttachedCustomers once attached.
        /// </summary>
        public async static Task<List<CustomerEntity>> SearchForCustomer(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Customer",
                OperationName = "SearchCustomers",
                Parameters = new { SearchText = searchText }
            };

            var customers = await JalneTiaServiceClient.InvokeRequest<CustomerData>(networkRequest);
            if (customers == null)
                return null;

            customers.AttachToDomainContext(MellatraDomainContext.Default);
            return customers.AttachedCustomers.ToList();
        }

        /// <summary>
        /// The reply is a plain List&lt;SupplierEntity&gt; with no wrapper. The result is whatever
        /// Suppliers.AttachAll on the default context returns, hence the non-generic IEnumerable.
        /// </summary>
        public async static Task<IEnumerable> SearchForSupplier(string searchText)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Supplier",
                OperationName = "SearchSuppliers",
                Parameters = new { SearchText = searchText }
            };

            // ConfigureAwait(false) lets the rest of the method, including AttachAll, run without
            // returning to the caller's synchronization context.
            var suppliers = await JalneTiaServiceClient.InvokeRequest<List<SupplierEntity>>(networkRequest).ConfigureAwait(false);
            if (suppliers == null)
                return null;

            return MellatraDomainContext.Default.Suppliers.AttachAll(suppliers);
        }

        /// <summary>
        /// Returns the whole ProductData page instead of a list. pageIndex is passed through
        /// unchanged, with PageSize fixed at 20.
        /// </summary>
        public async static Task<ProductData> SearchForProduct(string searchText, int pageIndex)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "Product",
                OperationName = "SearchProducts",
                Parameters = new { SearchText = searchText, PageSize = SearchRequests.PageSize, PageIndex = pageIndex }
            };

            // As with suppliers, ConfigureAwait(false) means the attachment below may run off the
            // caller's synchronization context.
            var product = await JalneTiaServiceClient.InvokeRequest<ProductData>(networkRequest).ConfigureAwait(false);
            if(product == null)
                return null;
            
            product.AttachToDomainContext(MellatraDomainContext.Default);
            return product;
        }
    }
}
