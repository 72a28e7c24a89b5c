/*
 * Keeps the CIS and DRC state of sales invoices, supplier invoices and purchase orders in line
 * with their contact and the system options. On a contact change or a new invoice, contact details
 * are imported from the accounting software and attached to MellatraDomainContext.Default, then
 * line account codes are set or cleared. CalculateCISTotalDeduction reads the same shared code
 * lists and SystemOptions flags, and writes the chosen rate back onto the invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia;

public static class CISHelper
{
    public static async Task ImportContactFromAccounting(IInvoice genericInvoice)
    {
        // Nothing happens, not even the busy indicator, unless the accounting setting allows
        // importing and the contact has both an Id and a non-empty ExternalId.
        if (AccountingSoftwareManager.ShouldImportContactDetail() &&
            genericInvoice.Contact?.Id is not null &&
            !string.IsNullOrEmpty(genericInvoice.Contact?.ExternalId))
        {
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
            // Customers are imported only for sales invoices when the system is a CIS
            // subcontractor. A sales invoice without that option falls through both branches and
            // imports nothing.
            if (genericInvoice is InvoiceEntity invoice && AppContext.Current.SystemOptions.CISSubContractor == true)
            {
                // Import CIS details if Customer is a CIS contractor.
                if (AccountingSoftwareManager.ShouldImportCustomer(invoice))
                {
                    // Contact.Id was checked as non-null in the gate above, so the Guid cast has a
                    // value.
                    var customerResult =
                        await AccountingRequests.ImportCustomerFromAccounting((Guid)genericInvoice.Contact?.Id,
                            showLoadingIndicator: true);
                    if (customerResult?.Result == true)
                    {
                        // The imported customer is attached to the shared domain context before
                        // the invoice's totals are recalculated.
                        MellatraDomainContext.Default.Customers.Attach(customerResult.Customer);

                        invoice?.CalcTotals();
                    }
                }
            }
            else if ((genericInvoice is SupplierInvoiceEntity || genericInvoice is PurchaseOrderEntity) &&
                     AppContext.Current.SystemOptions.CISMainContractor == true)
            {
                // A purchase order whose supplier is already CIS-enabled skips the supplier
                // import. The indicator is hidden here because this return bypasses the hide at
                // the end.
                if (genericInvoice is PurchaseOrderEntity purchaseOrderEntity &&
                    purchaseOrderEntity.Supplier?.CISEnabled == true)
                {
                    ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
                    return;
                }

                {
                    // Import CIS details from supplier.
                    var supplierResult =
                        await AccountingRequests.ImportSupplierFromAccounting((Guid)genericInvoice.Contact?.Id,
                            showLoadingIndicator: true);
                    if (supplierResult?.Result == true)
                    {
                        // Only supplier invoices recalculate totals after the attach; purchase
                        // orders do not.
                        MellatraDomainContext.Default.Suppliers.Attach((SupplierEntity)supplierResult.Supplier);

                        if (genericInvoice is SupplierInvoiceEntity supplierInvoice)
                        {
                            supplierInvoice?.CalcTotals();
                        }
                    }
                }
            }

            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
        }
    }

    public static async Task HandleContactChanged(IInvoice genericInvoice)
    {
        // Runs in order: import contact details, then set or clear CIS account codes, then clear
        // DRC if the contact lacks it.
        await ImportContactFromAccounting(genericInvoice);

        UpdateAccountCode(genericInvoice);

        // DRC is only switched off here, never on. A contact whose DRCEnabled is null or false
        // clears it, and a DRC-enabled contact leaves the invoice's flag as it was.
        if (genericInvoice.Contact?.DRCEnabled != true)
        {
            genericInvoice.DRCEnabled = false;
        }
    }

    public static async Task HandleNewInvoiceCreated(IInvoice genericInvoice)
    {
        await ImportContactFromAccounting(genericInvoice);
    }
    
    public static void UpdateTaxCalculationMethod(IInvoice genericInvoice)
    {
        if (genericInvoice is PurchaseOrderEntity)
        {
            // Purchase Orders don't have DRC and Reverse Charge.
            return;
        }
        
        // DRCEnabled follows the contact, or false when there is none. It is set before the
        // invoice is handed to TaxCalculationMethodHelper.
        genericInvoice.DRCEnabled = genericInvoice.Contact?.DRCEnabled ?? false;
        genericInvoice.SelectedTaxCalculationMethod = TaxCalculationMethodHelper.GetTaxCalculationMethodForContact(genericInvoice);
    }

    private static void UpdateAccountCode(IInvoice genericInvoice)
    {
        // If the account is CIS, then set the CIS account code to the blank line item.
        // Otherwise, clear the CIS account codes.
        if (genericInvoice.Contact?.CISEnabled == true)
        {
            SetCISAccountCodeIntoLines(genericInvoice);
        }
        else
        {
            ResetCISAccountCodeLines(genericInvoice);
        }
    }

    private static void ResetCISAccountCodeLines(IInvoice genericInvoice)
    {
        // Codes are compared as ExternalId or Code depending on the accounting setting. An invoice
        // that is none of the three named types leaves the list empty, so no line is cleared.
        var useExternalId = AccountingSoftwareManager.ShouldUseAccountCodeExternalId();
        var accounts = new List<string>();
        if (genericInvoice is SupplierInvoiceEntity or PurchaseOrderEntity)
        {
            accounts = MellatraDomainContext.Default.CISPurchasesAccountCodes
                .Select(ac => useExternalId ? ac.ExternalId : ac.Code).ToList();
        }
        else if (genericInvoice is InvoiceEntity)
        {
            accounts = MellatraDomainContext.Default.CISSalesAccountCodes
                .Select(ac => useExternalId ? ac.ExternalId : ac.Code).ToList();
        }

        foreach (var item in genericInvoice.LineItems)
        {
            // Only lines carrying one of the CIS codes lose their account code; a line with an
            // ordinary code keeps it.
            if (!string.IsNullOrEmpty(item.AccountingCode) &&
                accounts.Contains(item.AccountingCode))
            {
                item.AccountCode = null;
            }
        }
    }

    private static void SetCISAccountCodeIntoLines(IInvoice genericInvoice)
    {
        // Sales lines get a default for the Product or Labour cost types, while supplier invoice
        // and purchase order lines get one only for Product. Any other cost type leaves the line's
        // account code null.
        foreach (var lineItem in genericInvoice.LineItems)
        {
            // Ignore if a code already exists.
            if (!string.IsNullOrEmpty(lineItem.AccountingCode))
            {
                continue;
            }
            
            string cisAccountCode = null;
            if (lineItem is InvoiceLineEntity)
            {
                switch (lineItem.CostType)
                {
                    case (int)InvoiceLineCostType.Product:
                        cisAccountCode = AppContext.Current.SystemOptions.DefaultCISProductAccountingCode;
                        break;
                    case (int)InvoiceLineCostType.Labour:
                        cisAccountCode = AppContext.Current.SystemOptions.DefaultCISLabourAccountingCode;
                        break;
                }
            }
            else if (lineItem is SupplierInvoiceLineEntity)
            {
                switch (lineItem.CostType)
                {
                    case (int)InvoiceLineCostType.Product:
                        cisAccountCode = AppContext.Current.SystemOptions.DefaultCISPurchaseProductAccountingCode;
                        break;
                }
            } else if (lineItem is PurchaseOrderLineEntity) {
                switch (lineItem.CostType)
                {
                    case (int)InvoiceLineCostType.Product:
                        cisAccountCode = AppContext.Current.SystemOptions.DefaultCISPurchaseProductAccountingCode;
                        break;
                }
            }

            lineItem.AccountCode = cisAccountCode == null ? null : AccountingHelper.GetSelectedAccountCodeEntity(cisAccountCode);
        }
    }

    // https://help.xero.com/nz/CIS100-CIS-Deduction
    public static decimal? CalculateCISTotalDeduction(IInvoice genericInvoice)
    {
        // Returns null unless the invoice is a supplier or sales invoice with a contact, a CIS
        // rate is found and labour lines exist. Otherwise it sums a deduction for each labour
        // line.
        var invoice = genericInvoice as SupplierInvoiceEntity;
        var customerInvoice = genericInvoice as InvoiceEntity;

        decimal? calculatedCISRate = null; 
        
        // && binds tighter than ||, so this reads (neither cast succeeded) || no contact. Purchase
        // orders therefore always get null.
        if (invoice is null && customerInvoice is null || genericInvoice.Contact is null) return null;

        if (invoice != null)
        {
            // A supplier invoice goes on if either the main-contractor option or the supplier's
            // CIS flag is true. The rate then comes from the supplier and is also stored on the
            // invoice.
            if (AppContext.Current.SystemOptions.CISMainContractor is not true && invoice.Supplier?.CISEnabled is not true)
            {
                invoice.CISDeductionRate = null;
                return null;
            }

            // Supplier Invoices need to select the rate because the supplier may not be CIS enabled.
            calculatedCISRate = invoice.CISDeductionRate = invoice.Supplier?.CISRate;
        } else if (customerInvoice != null) {
            if (customerInvoice.Customer?.CISEnabled is not true)
            {
                customerInvoice.CISDeductionRate = null;
                return null;
            }
            
            // Sales Invoices need their rate based on the global rate.
            calculatedCISRate = customerInvoice.CISDeductionRate = AppContext.Current.SystemOptions?.CISDeductionRate;
        }

        // A missing rate, such as a supplier without a CISRate, ends here with the invoice's
        // CISDeductionRate left null.
        if (calculatedCISRate is null)
        {
            return null;
        }

        var useExternalId = AccountingSoftwareManager.ShouldUseAccountCodeExternalId();
        var cisLabourAccountCodes = new List<string>();
        
        if (invoice != null)
        {
            // Only account codes flagged SupportsLabour count, keyed the same way as line codes,
            // by ExternalId or Code.
            cisLabourAccountCodes = MellatraDomainContext.Default.CISPurchasesAccountCodes
                .Where(ac => ac.SupportsLabour).Select(ac => useExternalId ? ac.ExternalId : ac.Code).ToList();
        }
        else if (customerInvoice != null)
        {
            cisLabourAccountCodes = MellatraDomainContext.Default.CISSalesAccountCodes
                .Where(ac => ac.SupportsLabour).Select(ac => useExternalId ? ac.ExternalId : ac.Code).ToList();
        }

        if (!cisLabourAccountCodes.Any())
        {
            return null;
        }

        // Labour deductions only apply to labour account codes.
        var labourLineItems = genericInvoice.LineItems.Where(ac => cisLabourAccountCodes.Contains(ac.AccountingCode));
        if (!labourLineItems.Any())
        {
            return null;
        }

        var total = 0.0M;
        foreach (var item in labourLineItems)
        {
            var labourAmount = TaxHelper.CalculateCISLineDeductionAmount(item.Amount, item.TaxRatePercentage,
                genericInvoice.TaxCalculationMethodId, (decimal)calculatedCISRate);
            
            // Round each line deduction amount if required by Xero since this sums up and is used for the CIS deduction (i.e 2 * 0.005 will equal 0.01).
            total += AccountingSoftwareManager.RoundCISDeductionPerLine() ? CurrencyHelper.Round(labourAmount) : labourAmount;
        }
        
        // Force invoice level rounding if required.
        if (!AccountingSoftwareManager.RoundCISDeductionPerLine())
        {
            // Line terms were not rounded, so the sum is rounded once here.
            total = CurrencyHelper.Round(total);
        }

        return total;
    }
}
