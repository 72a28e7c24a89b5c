// Stands in for the API server's invoice approval (a stored draft invoice becomes approved and is sent back)
// and its check for a supplier's bill entered twice.
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        private const int ApprovedInvoiceStatus = 2;

        /// <summary>
        /// The stored invoice, approved; an invoice not saved yet is not found.
        /// </summary>
        private object ApproveInvoice(Call call)
        {
            var invoice = call.Company.Find("InvoiceEntity", call.Id("invoice"));
            if (invoice == null)
            {
                return Reply.Error(404);
            }
            invoice["Status"] = ApprovedInvoiceStatus;
            call.Changed = true;
            return invoice;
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
