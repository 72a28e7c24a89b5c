/*
 * Routes accounting-software capability checks and export actions to a helper chosen by the
 * accounting software id in the current system options. Most checks first confirm that an id is
 * set and, if not, return false or a generic name without creating a helper; otherwise they pass
 * the call to the helper. The export and result-handling calls skip that check and go straight to
 * the helper. A helper is chosen afresh on each call, so a changed id takes effect on the next
 * call. Invoice numbering is decided from the options and language support alone.
 */
namespace JalneTia;

public static class AccountingSoftwareManager
{
    public static bool ShouldShowInvoicePaymentAccountCode()
    {
        // The && short-circuits, so with no id set no helper is built and the answer is false.
        return IsAccountingSoftwareSetup() && GetAccountingSoftwareHelper().ShouldShowInvoicePaymentAccountCode();
    }

    public static bool CanUpdateContactCIS()
    {
        return IsAccountingSoftwareSetup() && GetAccountingSoftwareHelper().CanUpdateContactCIS();
    }

    /// <summary>
    /// Configured means only that an accounting software id is set; an unrecognised id still counts
    /// and is served by the unknown-system helper.
    /// </summary>
    public static bool IsAccountingSoftwareSetup()
    {
        // Only null counts as not set; any non-null value, recognised or not, passes.
        return AppContext.Current.SystemOptions.AccountingSoftwareId != null;
    }

    public static bool ShouldUseAccountingSoftwareInvoiceNumbering()
    {
        // Unlike the other checks, this one ignores whether accounting software is configured.
        return AppContext.Current.SystemOptions.UseAccountingSoftwareInvoiceNumbering && LanguageHelper.FeatureAvailableForLanguages();
    }

    public static bool ShouldUseAccountCodeExternalId()
    {
        return IsAccountingSoftwareSetup() && GetAccountingSoftwareHelper().ShouldUseAccountCodeExternalId();
    }

    /// <summary>
    /// Supplier invoice export also needs a default purchase accounting code; an empty code means
    /// this returns false.
    /// </summary>
    public static bool IsAccountingSoftwareSetupForExportingSupplierInvoices()
    {
        bool showAccountCodes = IsAccountingSoftwareSetup();
        // The purchase code is only inspected once setup passes; for example, an id set with a
        // code of "" gives false, and no id gives false whatever the code.
        if (showAccountCodes && string.IsNullOrEmpty(AppContext.Current.SystemOptions.DefaultPurchaseAccountingCode))
        {
            showAccountCodes = false;
        }

        return showAccountCodes;
    }

    public static string GetAccountingSoftwareName()
    {
        if (!IsAccountingSoftwareSetup())
        {
            // Callers can use this name in messages even when no software is configured.
            return AppStrings.AccountingSoftware;
        }

        return GetAccountingSoftwareHelper().GetAccountingSoftwareName();
    }

    public static bool CanExportInvoices()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }

        return GetAccountingSoftwareHelper().CanExportInvoices();
    }

    /// <summary>
    /// These export methods do not check configuration first; with no id set, the unknown-system
    /// helper handles the call.
    /// </summary>
    public static async Task<bool> ExportInvoice(InvoiceEntity invoice)
    {
        // The helper's result is passed back unchanged; any busy indicators or alerts come from
        // the helper.
        return await GetAccountingSoftwareHelper().ExportInvoice(invoice);
    }

    public static async Task<bool> HandleExportInvoiceToAccountingResult(ExportInvoiceResult result, InvoiceEntity invoice)
    {
        // This only interprets a result that already exists; it does not send the invoice again.
        return await GetAccountingSoftwareHelper().HandleExportInvoiceToAccountingResult(result, invoice);
    }

    public static bool CanExportSupplierInvoices()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }

        return GetAccountingSoftwareHelper().CanExportSupplierInvoices();
    }

    public static async Task<bool> ExportSupplierInvoice(SupplierInvoiceEntity supplierInvoice)
    {
        // As with invoices, the helper's boolean is returned as is.
        return await GetAccountingSoftwareHelper().ExportSupplierInvoice(supplierInvoice);
    }

    public static bool ShouldShowInvoiceAccountCodes()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }

        return GetAccountingSoftwareHelper().ShouldShowInvoiceAccountCodes();
    }

    public static bool ShouldShowSupplierInvoiceAccountCodes()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }

        return GetAccountingSoftwareHelper().ShouldShowSupplierInvoiceAccountCodes();
    }

    public static bool ShouldShowProductAccountCodes()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }

        return GetAccountingSoftwareHelper().ShouldShowProductAccountCodes();
    }

    /// <summary>
    /// A new helper is created on every call, so helpers must not depend on state kept between
    /// calls.
    /// </summary>
    static IAccountingSoftwareHelper GetAccountingSoftwareHelper()
    {
        // The id is matched against the enum values cast to int; null or any value not listed
        // falls to the last arm.
        return AppContext.Current.SystemOptions.AccountingSoftwareId switch
        {
            (int)AccountingSoftware.Xero => new XeroHelper(),
            (int)AccountingSoftware.FreshBooks => new FreshBooksHelper(),
            (int)AccountingSoftware.MYOBAccountRight => new MYOBAccountRightHelper(),
            (int)AccountingSoftware.MYOBEssentials => new MYOBEssentialsHelper(),
            (int)AccountingSoftware.QuickBooksOnline => new QuickBooksOnlineHelper(),
            (int)AccountingSoftware.Sage => new SageHelper(),
            (int)AccountingSoftware.Unleashed => new UnleashedHelper(),
            _ => new UnknownAccountingSystemHelper(),
        };
    }

    public static bool ShouldImportContactDetail()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }
        // Same guard pattern as the checks above: no id means false before any helper is created.
        return GetAccountingSoftwareHelper().ShouldImportContactDetail();
    }

    public static bool RoundCISDeductionPerLine()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }
        return GetAccountingSoftwareHelper().RoundCISDeductionPerLine();
    }

    public static bool SupportDomesticReverseCharge()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }
        // With no id, reverse charge is reported as unsupported, whatever a helper would say.
        return GetAccountingSoftwareHelper().SupportDomesticReverseCharge();
    }
    public static bool CanEditContactDomesticReverseCharge()
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }
        return GetAccountingSoftwareHelper().CanEditContactDomesticReverseCharge();
    }
    public static bool ShouldImportCustomer(InvoiceEntity invoice)
    {
        if (!IsAccountingSoftwareSetup())
        {
            return false;
        }
        // With no id, the invoice is never passed on and the answer is false.
        return GetAccountingSoftwareHelper().ShouldImportCustomer(invoice);
    }
}
