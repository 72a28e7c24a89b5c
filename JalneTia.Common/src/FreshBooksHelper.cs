/*
 * Supplies FreshBooks answers for the shared accounting-software helper: its display name, hidden
 * account codes on customer and supplier invoices, and readable messages for two known export
 * errors.
 */
using System;

namespace JalneTia
{
    public class FreshBooksHelper : ConnectedAccountingSoftwareHelper
    {
        public override string GetAccountingSoftwareName()
        {
            return AppStrings.FreshBooks;
        }

        public override bool ShouldShowInvoiceAccountCodes()
        {
            return false;
        }

        public override bool ShouldShowSupplierInvoiceAccountCodes()
        {
            return false;
        }

        protected override string GetExtraInfoForExportInvoicesMessage(InvoiceEntity invoice, string accountingSoftwareMessage)
        {
            // Matching is an ordinal substring test on the exact error text; any other message
            // returns null.
            if (accountingSoftwareMessage.Contains("Missing required field: 'email'."))
            {
                return string.Format(AppStrings.AccountingSoftwareFixMissingCustomerEmailAddressMessage,
                    GetAccountingSoftwareName(), invoice.Customer.CustomerName);
            }
            if (accountingSoftwareMessage.Contains("Invalid value for field 'number'. Unique value required, value provided was already used."))
            {
                // The message names the invoice number that was already used.
                return string.Format(AppStrings.AccountingSoftwareDeletedInvoiceWithInvoiceSameNumberMessage,
                    GetAccountingSoftwareName(), invoice.InvoiceNumber);
            }
            return null;
        }
    }
}
