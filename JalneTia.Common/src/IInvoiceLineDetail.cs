/*
 * Edits one invoice line, optionally reporting back through an InvoiceLineItemCallback.
 */
namespace JalneTia
{
	public interface IInvoiceLineDetail
	{
		InvoiceLineEntity InvoiceLine { get; }

		void Edit(InvoiceLineEntity invoiceLine, bool isPopPending, InvoiceLineItemCallback callback = null);
	}
}
