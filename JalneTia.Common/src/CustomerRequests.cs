using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    /// <summary>
    /// Static helpers for the "Customer" controller; all results come back from JalneTiaServiceClient.
    /// </summary>
    public class CustomerRequests
    {
        public struct OperationNames
        {
            public const string GetCustomerList = "GetCustomerList";
            public const string GetCustomerDetail = "GetCustomerDetail";
            public const string GetRecentCustomerNoteNotes = "GetRecentCustomerNoteNotes";
            public const string DeleteCustomerLocation = "DeleteCustomerLocation";
        }

        public const int CustomerListPageSize = 20;

        public static Task<CustomerListData> GetCustomerList(CustomerListFilter filter, string searchQuery, int pageIndex, int pageSize = CustomerListPageSize)
        {
            var networkRequest = CreateRequest(OperationNames.GetCustomerList,
                new { Filter = filter, SearchQuery = searchQuery, PageSize = pageSize, PageIndex = pageIndex });

            return JalneTiaServiceClient.InvokeRequest<CustomerListData>(networkRequest);
        }

        /// <summary>
        /// Null when the customer no longer exists on the server (or the request failed).
        /// </summary>
        public static Task<CustomerDetailData> GetCustomerDetail(CustomerEntity customer)
        {
            return JalneTiaServiceClient.InvokeRequest<CustomerDetailData>(CreateRequest(OperationNames.GetCustomerDetail, new { CustomerId = customer.Id }));
        }

        public static Task<List<string>> GetRecentCustomerNotes()
        {
            var networkRequest = CreateRequest(OperationNames.GetRecentCustomerNoteNotes, new { StaffMemberId = AppContext.Current.StaffMember.Id });

            return JalneTiaServiceClient.InvokeRequest<List<string>>(networkRequest);
        }

        /// <summary>
        /// The server refuses to delete a site still in use (jobs, quotes or invoices at it) and says
        /// why; that comes back as Result false with the reason. Null when the request failed for any
        /// other reason, which the client facade has already reported.
        /// </summary>
        public static async Task<DeleteCustomerLocationResult> TryToDeleteCustomerLocation(CustomerLocationEntity customerLocation)
        {
            var networkRequest = CreateRequest(OperationNames.DeleteCustomerLocation, new { CustomerLocationId = customerLocation.Id });

            var (_, error) = await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<object>(networkRequest);
            if (error == null)
            {
                return new DeleteCustomerLocationResult { Result = true };
            }

            return error.Value.Reason is WebExceptionReason.Forbidden or WebExceptionReason.BadRequest
                ? new DeleteCustomerLocationResult { Result = false, ErrorMessage = error.Value.ReasonText }
                : null;
        }

        private static NetworkRequest CreateRequest(string operationName, object parameters)
        {
            return new NetworkRequest
            {
                ControllerName = ApiControllers.Customer,
                OperationName = operationName,
                Parameters = parameters
            };
        }
    }

    /// <summary>
    /// Result says whether the site was deleted; ErrorMessage gives the server's reason when not.
    /// </summary>
    public class DeleteCustomerLocationResult
    {
        public bool Result { get; set; }
        public string ErrorMessage { get; set; }
    }
}
