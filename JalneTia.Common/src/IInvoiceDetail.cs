/*
 * Invoice detail contract: add a new invoice, add one from a template, or edit one with an option
 * to reload its detail. It also guards dismissal and raises Saved, Cancelled and Deleted.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IInvoiceDetail
	{
		InvoiceEntity Invoice { get; }
		
		Task AddNew();
		Task AddNewFromTemplate();
		Task Edit(InvoiceEntity invoice, bool getInvoiceDetail = true);
		/// <summary>
		/// Unlike the other ways to create an invoice, creating one for estimates is synchronous.
		/// </summary>
		void AddNewForEstimate(NewInvoiceForEstimatesParams newInvoiceForEstimatesParams);
	
		bool CanDismissView();
		bool DismissViewRequested(object requestor);

		event EventHandler Saved;
		event EventHandler Cancelled;
		event EventHandler Deleted;
	}
}
