using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    /// <summary>
    /// Static helpers for the "Accounting" controller: refreshing a customer's or supplier's
    /// details (CIS settings among them) from the connected accounting software.
    /// </summary>
    public class AccountingRequests
    {
        public struct OperationNames
        {
            public const string ImportCustomerFromAccounting = "ImportCustomerFromAccounting";
            public const string ImportSupplierFromAccounting = "ImportSupplierFromAccounting";
        }

        public static Task<ImportCustomerFromAccountingSoftwareResult> ImportCustomerFromAccounting(Guid customerId, bool showLoadingIndicator = false)
        {
            return Invoke<ImportCustomerFromAccountingSoftwareResult>(OperationNames.ImportCustomerFromAccounting, new { CustomerId = customerId }, showLoadingIndicator);
        }

        public static Task<ImportSupplierFromAccountingSoftwareResult> ImportSupplierFromAccounting(Guid supplierId, bool showLoadingIndicator = false)
        {
            return Invoke<ImportSupplierFromAccountingSoftwareResult>(OperationNames.ImportSupplierFromAccounting, new { SupplierId = supplierId }, showLoadingIndicator);
        }

        /// <summary>
        /// With showLoadingIndicator the busy indicator is shown for the length of the request; the
        /// result is null when the request failed.
        /// </summary>
        private static async Task<T> Invoke<T>(string operationName, object parameters, bool showLoadingIndicator)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = ApiControllers.Accounting,
                OperationName = operationName,
                Parameters = parameters
            };

            if (showLoadingIndicator)
            {
                ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
            }

            try
            {
                return await JalneTiaServiceClient.InvokeRequest<T>(networkRequest);
            }
            finally
            {
                if (showLoadingIndicator)
                {
                    ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
                }
            }
        }
    }
}
