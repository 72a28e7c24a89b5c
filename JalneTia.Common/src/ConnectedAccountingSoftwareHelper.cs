/*
 * Sends sales and supplier invoices to a connected accounting package and reports the outcome to
 * the user, while subclasses supply the package name, capability flags, extra error text and an
 * optional timeout. Each export shows a busy indicator, awaits the request layer, then hides the
 * indicator. A transport failure gets an alert or the shared web exception handler. A failure that
 * is not authenticated sends the user towards the integrations setting through GoToWebSetting. A
 * success attaches the entity returned by the server to the default domain context before the
 * completion alert.
 */
using System.Runtime.CompilerServices;

namespace JalneTia;

public abstract partial class ConnectedAccountingSoftwareHelper : IAccountingSoftwareHelper
{
    /// <summary>
    /// Used as the package-name argument in every user-facing message and in the access-expired
    /// title.
    /// </summary>
    public abstract string GetAccountingSoftwareName();

    public virtual bool ShouldShowInvoiceAccountCodes()
    {
        return true;
    }

    public virtual bool ShouldShowSupplierInvoiceAccountCodes()
    {
        return true;
    }

    public virtual bool CanExportInvoices()
    {
        return true;
    }

    public virtual async Task<bool> ExportInvoice(InvoiceEntity invoice)
    {
        // The same text is shown in the busy indicator while the request runs.
        string message = string.Format(AppStrings.SendingInvoiceToAccountingSoftware, invoice.InvoiceNumber, GetAccountingSoftwareName());

        ServiceManager.UserInterfaceService.ShowBusyIndicator(message);
        var timeout = GetExportInvoiceTimeout();
        // The request returns a tuple, and either part may be null, so both are checked below.
        var (exportInvoiceResult, webException) = await InvoiceRequests.ExportInvoice(invoice, timeout);
        // The indicator is hidden before any of the branches below can show an alert.
        ServiceManager.UserInterfaceService.HideBusyIndicator();

        // A null result counts as a failure even without an exception. In that case
        // webException?.Reason is null, so it fails the Unknown test and the shared handler
        // receives Unknown. Only an actual exception with reason Unknown gets the heads-up alert.
        if (exportInvoiceResult is null || webException is not null)
        {
            if (webException?.Reason == WebExceptionReason.Unknown)
            {
                await ServiceManager.UserInterfaceService.AlertAsync(AppStrings.HeadsUpTitle, string.Format(AppStrings.ExportInvoiceUnknownErrorMessage, GetAccountingSoftwareName()));
            }
            else
            {
                // The reason is wrapped in a new exception with an empty message, so the shared
                // handler decides what the user sees.
                WebExceptionHelper.HandleWebException(new MellatraWebException(string.Empty, webException?.Reason ?? WebExceptionReason.Unknown));
            }

            return false;
        }

        //  If result is True, attach invoice with updated sequential number to context prior to saving invoice
        if (exportInvoiceResult.Result)
        {
            // Only the returned entity is attached. The invoice passed in is still the one used
            // for the invoice number in the result messages.
            MellatraDomainContext.Default.Invoices.Attach(exportInvoiceResult.Invoice);
        }

        return await HandleExportInvoiceToAccountingResult(exportInvoiceResult, invoice);
    }

    /// <summary>
    /// Produces the final alert and the return value. A success returns true after a completed
    /// message. A failure returns false, either after an error alert or after the access-expired
    /// prompt with no error alert.
    /// </summary>
    public async Task<bool> HandleExportInvoiceToAccountingResult(ExportInvoiceResult result, InvoiceEntity invoice)
    {
        string message;

        if (result.Result)
        {
            string sendInvoiceToAccountingSoftwareMessage = AppStrings.SendInvoiceToAccountingSoftwareCompletedAndLocked;

            // With two-way sync on, the plain "completed" text replaces the "completed and locked"
            // one.
            if (AppContext.Current.SystemOptions.InvoiceTwoWaySyncActivated)
            {
                sendInvoiceToAccountingSoftwareMessage = AppStrings.SendInvoiceToAccountingSoftwareCompleted;
            }

            message = string.Format(sendInvoiceToAccountingSoftwareMessage, invoice.InvoiceNumber, GetAccountingSoftwareName());
        }
        else
        {
            message = string.Format(AppStrings.AccountingSoftwareSendInvoiceErrorMessage, invoice.InvoiceNumber, GetAccountingSoftwareName());

            // This check runs after the error text is formatted but before any alert. An
            // unauthenticated failure therefore shows only the settings prompt, not the error
            // message.
            if (!result.IsAuthenticated)
            {
                GoToWebSetting(nameof(HandleExportInvoiceToAccountingResult));
                return false;
            }

            // The package's messages are appended with no separator.
            message += result.Messages;

            string extraInfoForExportInvoices = GetExtraInfoForExportInvoicesMessage(invoice, result.Messages);
            // The base hook returns null, so only a subclass override adds this extra line.
            if (extraInfoForExportInvoices is not null)
            {
                message += "\n" + extraInfoForExportInvoices;
            }

            await ServiceManager.UserInterfaceService.AlertAsync(string.Empty, message);
            return false;
        }

        await ServiceManager.UserInterfaceService.AlertAsync(string.Empty, message);

        return true;
    }

    /// <summary>
    /// Callers pass nameof explicitly, so the analytics label becomes, for example,
    /// "ConnectedAccountingSoftwareHelper_ExportSupplierInvoice".
    /// </summary>
    void GoToWebSetting([CallerMemberName] string callerName = "")
    {
        string settingName = "Integrations";

        string title = string.Format(AppStrings.AccountingSoftwareAccessExpiredTitle, GetAccountingSoftwareName());
        string messageText = AppStrings.AccountingSoftwareAccessExpiredMessage;

        // With the feature off, only a plain alert is shown, and no analytics event is sent.
        if (!AppSettings.IsFeatureEnabled(Feature.LinkToWebSettings))
        {
            ServiceManager.UserInterfaceService.Alert(title, AppStrings.AccountingSoftwareAccessExpiredAlert);
            return;
        }

        AnalyticsEvent analyticsEvent = new()
        {
            Category = nameof(AnalyticsHelper.AnalyticsCategory.UpdateAccountingSoftwareAccess),
            Label = $"{nameof(ConnectedAccountingSoftwareHelper)}_{callerName}"
        };

        // The callback runs only after the user answers, so this method returns at once and the
        // caller's false is returned before any navigation.
        ServiceManager.UserInterfaceService.Confirm(title, messageText, MessageBoxButtons.ContinueCancel, async (goToWebSettingsResult) =>
        {
            if (goToWebSettingsResult)
            {
                await SettingsHelper.GoToExternalSetting(settingName);
            }

            // The action is recorded for both answers, after the navigation attempt has been
            // awaited.
            analyticsEvent.Action = goToWebSettingsResult ?
            nameof(AnalyticsHelper.AnalyticsAction.NavigatedToSetting) : nameof(AnalyticsHelper.AnalyticsAction.DidNotNavigateToSetting);

            ServiceManager.AnalyticsService.SendEvent(analyticsEvent.Category, analyticsEvent.Action, analyticsEvent.Label, analyticsEvent.Value);
        });
    }

    public virtual bool CanExportSupplierInvoices()
    {
        return true;
    }

    /// <summary>
    /// Follows the same flow as ExportInvoice but handles the result inline. The success message
    /// has no two-way sync variant.
    /// </summary>
    public virtual async Task<bool> ExportSupplierInvoice(SupplierInvoiceEntity supplierInvoice)
    {
        string message = string.Format(AppStrings.SendingSupplierInvoiceToAccountingSoftware, supplierInvoice.InvoiceNumberFallbackCaption, GetAccountingSoftwareName());

        ServiceManager.UserInterfaceService.ShowBusyIndicator(message);
        var timeout = GetExportInvoiceTimeout();
        var (exportSupplierInvoiceResult, webException) = await PurchasesRequests.ExportSupplierInvoice(supplierInvoice, timeout);
        ServiceManager.UserInterfaceService.HideBusyIndicator();

        // A null result with no exception follows the same trace as for sales invoices and reaches
        // the shared handler as Unknown.
        if (exportSupplierInvoiceResult is null || webException is not null)
        {
            if (webException?.Reason == WebExceptionReason.Unknown)
            {
                await ServiceManager.UserInterfaceService.AlertAsync(AppStrings.HeadsUpTitle, string.Format(AppStrings.ExportSupplierInvoiceUnknownErrorMessage, GetAccountingSoftwareName()));
            }
            else
            {
                WebExceptionHelper.HandleWebException(new MellatraWebException(string.Empty, webException?.Reason ?? WebExceptionReason.Unknown));
            }

            return false;
        }

        if (exportSupplierInvoiceResult.Result)
        {
            MellatraDomainContext.Default.SupplierInvoices.Attach(exportSupplierInvoiceResult.SupplierInvoice);

            await ServiceManager.UserInterfaceService.AlertAsync(string.Empty, string.Format(AppStrings.SendSupplierInvoiceToAccountingSoftwareCompleted, supplierInvoice.InvoiceNumberFallbackCaption, GetAccountingSoftwareName()));
            return true;
        }
        else
        {
            // As for sales invoices, an unauthenticated failure skips the error alert and goes to
            // the settings prompt.
            if (!exportSupplierInvoiceResult.IsAuthenticated)
            {
                GoToWebSetting(nameof(ExportSupplierInvoice));
                return false;
            }

            message = string.Format(AppStrings.AccountingSoftwareSendSupplierInvoiceErrorMessage, supplierInvoice.InvoiceNumberFallbackCaption, GetAccountingSoftwareName());

            message += exportSupplierInvoiceResult.Messages;

            // A null return from the hook adds nothing, which is the base behaviour.
            string extraInfoForExportSupplierInvoices = GetExtraInfoForExportSupplierInvoicesMessage(supplierInvoice, exportSupplierInvoiceResult.Messages);
            if (extraInfoForExportSupplierInvoices is not null)
            {
                message += "\n" + extraInfoForExportSupplierInvoices;
            }

            await ServiceManager.UserInterfaceService.AlertAsync(string.Empty, message);
        }

        return false;
    }

    public virtual bool CanUpdateContactCIS()
    {
        return false;
    }

    public virtual bool ShouldShowProductAccountCodes()
    {
        return true;
    }

    protected virtual string GetExtraInfoForExportInvoicesMessage(InvoiceEntity invoice, string accountingSoftwareMessage)
    {
        return null;
    }

    protected virtual string GetExtraInfoForExportSupplierInvoicesMessage(SupplierInvoiceEntity supplierInvoice, string accountingSoftwareMessage)
    {
        return null;
    }

    /// <summary>
    /// The base returns null, and that null is passed unchanged to both export requests. Subclasses
    /// override this to give a specific limit.
    /// </summary>
    protected virtual TimeSpan? GetExportInvoiceTimeout()
    {
        return null;
    }

    public virtual bool ShouldUseAccountCodeExternalId()
    {
        return false;
    }

    public virtual bool ShouldShowInvoicePaymentAccountCode()
    {
        return false;
    }

    public virtual bool ShouldImportContactDetail()
    {
        return false;
    }

    public virtual bool RoundCISDeductionPerLine()
    {
        return false;
    }

    public virtual bool SupportDomesticReverseCharge()
    {
        return false;
    }

    public virtual bool CanEditContactDomesticReverseCharge()
    {
        return false;
    }

    public virtual bool ShouldImportCustomer(InvoiceEntity invoice)
    {
        return false;
    }
}
