/*
 * Contract for the connected accounting package. It gives the package's name and answers
 * synchronous yes/no questions about exports, account codes, CIS and domestic reverse charge. It
 * also runs the asynchronous exports of invoices and supplier invoices.
 */
namespace JalneTia
{
	public interface IAccountingSoftwareHelper
	{
		string GetAccountingSoftwareName();
		/// <summary>
		/// Capability checks are synchronous, so they can be asked before an async export is
		/// started.
		/// </summary>
		bool CanExportInvoices();
		System.Threading.Tasks.Task<bool> ExportInvoice(InvoiceEntity invoice);
		/// <summary>
		/// Takes an ExportInvoiceResult together with its invoice, apart from ExportInvoice, and
		/// completes with a bool.
		/// </summary>
		System.Threading.Tasks.Task<bool> HandleExportInvoiceToAccountingResult(ExportInvoiceResult result, InvoiceEntity invoice);
		bool CanExportSupplierInvoices();
		System.Threading.Tasks.Task<bool> ExportSupplierInvoice(SupplierInvoiceEntity supplierInvoice);
		bool ShouldShowInvoiceAccountCodes();
		bool ShouldShowSupplierInvoiceAccountCodes();
		bool ShouldShowProductAccountCodes();
		bool ShouldUseAccountCodeExternalId();
		bool ShouldShowInvoicePaymentAccountCode();
		bool CanUpdateContactCIS();
		bool ShouldImportContactDetail();
		bool RoundCISDeductionPerLine();
		bool SupportDomesticReverseCharge();
		bool CanEditContactDomesticReverseCharge();
		bool ShouldImportCustomer(InvoiceEntity invoice);
	}
}
