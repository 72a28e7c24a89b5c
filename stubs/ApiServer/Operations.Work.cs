// Stands in for the API server's invoice approval: a stored draft invoice becomes approved and is sent back.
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
    }
}
