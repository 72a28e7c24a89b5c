// Stands in for the API server's approvals (a stored draft invoice, service report or form becomes approved and is
// sent back) and its check for a supplier's bill entered twice.
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        private const int ApprovedInvoiceStatus = 2;
        /// <summary>The app's JobServiceReportStatus.AwaitingAcceptance: an approved report waits for the customer.</summary>
        private const int ApprovedJobServiceReportStatus = 2;
        /// <summary>The app's FormStatus.Approved.</summary>
        private const int ApprovedFormStatus = 2;

        /// <summary>
        /// The stored document with the status the app gives it approved: an invoice answered alone, a service
        /// report or form as its detail; one not saved yet is not found.
        /// </summary>
        private object Approve(Call call, string type, int status)
        {
            var key = call.Id(type[..^6]);
            var document = call.Company.Find(type, key);
            if (document == null)
            {
                return Reply.Error(404);
            }
            document["Status"] = status;
            call.Changed = true;
            return type == "InvoiceEntity" ? document : Detail(call, type, key);
        }

        /// <summary>
        /// The supplier's other stored bills with the same invoice number (not the bill being entered).
        /// </summary>
        private object DuplicateSupplierInvoice(Call call)
        {
            var number = call.Text("invoiceNumber")?.Trim();
            return Answer(call, "SupplierInvoiceEntity", string.IsNullOrEmpty(number) ? new List<JObject>() : call.Company.All("SupplierInvoiceEntity")
                .Where(i => i.Value<string>("SupplierId") == call.Text("supplierId") && Store.KeyOf(i) != call.Text("supplierInvoiceId")
                            && string.Equals(i.Value<string>("InvoiceNumber")?.Trim(), number, StringComparison.OrdinalIgnoreCase)).ToList());
        }
    }
}
