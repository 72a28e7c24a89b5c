/*
 * Answers every IAccountingSoftwareHelper question with a no. The name is the generic accounting
 * software caption, every check returns false, and the export calls finish at once with false
 * without using the invoice passed in.
 */
namespace JalneTia;

/// <summary>
/// Serves an accounting software id this app does not know: nothing can be exported and no
/// account code fields are shown.
/// </summary>
public class UnknownAccountingSystemHelper : IAccountingSoftwareHelper
{
    public string GetAccountingSoftwareName() => AppStrings.AccountingSoftware;
    public bool CanExportInvoices() => false;
    /// <summary>
    /// Returns an already completed task, so a caller awaiting an export sees a failure with no
    /// work done.
    /// </summary>
    public Task<bool> ExportInvoice(InvoiceEntity invoice) => Task.FromResult(false);
    public Task<bool> HandleExportInvoiceToAccountingResult(ExportInvoiceResult result, InvoiceEntity invoice) => Task.FromResult(false);
    public bool CanExportSupplierInvoices() => false;
    public Task<bool> ExportSupplierInvoice(SupplierInvoiceEntity supplierInvoice) => Task.FromResult(false);
    public bool ShouldShowInvoiceAccountCodes() => false;
    public bool ShouldShowSupplierInvoiceAccountCodes() => false;
    public bool ShouldShowProductAccountCodes() => false;
    public bool ShouldUseAccountCodeExternalId() => false;
    public bool ShouldShowInvoicePaymentAccountCode() => false;
    public bool CanUpdateContactCIS() => false;
    public bool ShouldImportContactDetail() => false;
    public bool RoundCISDeductionPerLine() => false;
    public bool SupportDomesticReverseCharge() => false;
    public bool CanEditContactDomesticReverseCharge() => false;
    public bool ShouldImportCustomer(InvoiceEntity invoice) => false;
}
