// Stands in for the API server's approvals (a stored draft invoice, service report or form becomes approved and is
// sent back), a form marked as sent by hand, a copied service report's attachment files and its check for a
// supplier's bill entered twice.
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

        /// <summary>The app's EntityEventType.EmailSent, a form's LastEmailStatus once it has been sent.</summary>
        private const int EmailSentEvent = 201;

        /// <summary>
        /// A stored form printed and handed over: sent to the customer, answered as its detail.
        /// </summary>
        private object MarkFormAsSent(Call call)
        {
            var key = call.Id("Form");
            var form = call.Company.Find("FormEntity", key);
            if (form == null)
            {
                return Reply.Error(404);
            }
            form["IsSentToCustomer"] = true;
            form["LastEmailStatus"] = EmailSentEvent;
            call.Changed = true;
            return Detail(call, "FormEntity", key);
        }

        /// <summary>
        /// Each {SourceId, TargetId}: the copied report's new attachment gets the stored file of the one it copies.
        /// Answers the copied report's detail.
        /// </summary>
        private object CopyAttachments(Call call)
        {
            string reportId = null;
            foreach (var pair in (call.Body as JArray ?? new JArray()).OfType<JObject>())
            {
                var target = call.Company.Find("JobServiceReportNoteAttachmentEntity", pair.Value<string>("TargetId"));
                if (target != null && _store.Data.Files.TryGetValue(pair.Value<string>("SourceId") ?? "", out var file))
                {
                    _store.Data.Files[Store.KeyOf(target)] = file;
                    reportId = target.Value<string>("ReportId");
                }
            }
            call.Changed = true;
            return reportId == null ? Reply.Error(404) : Detail(call, "JobServiceReportEntity", reportId);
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
