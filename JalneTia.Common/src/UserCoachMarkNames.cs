/*
 * Names each coach mark on the create buttons, banners, fields, line-item and floating action
 * buttons of quote, invoice, job, customer and enquiry screens.
 */
namespace JalneTia
{
  /// <summary>
  /// Each member's integer value follows declaration order, so inserting one mid-list shifts later
  /// values.
  /// </summary>
  public enum UserCoachMarkNames
  {
    CreateJobLargeButton,
    CreateJobPlusButton,
    CreateQuoteLargeButton,
    CreateQuotePlusButton,
    CreateInvoiceLargeButton,
    CreateInvoicePlusButton,
    QuoteBanner,
    QuoteCustomer,
    QuoteDescription,
    QuoteAddLineItem,
    QuoteCreateNewFAB,
    CustomerCreateNewPlusButton,
    CustomerName,
    QuoteMiscLineDescription,
    InvoiceBanner,
    InvoiceSite,
    InvoiceDescription,
    InvoiceAddLineItem,
    InvoiceCreateNewFAB,
    InvoiceMiscelaneous,
    InvoiceMiscLineDescription,
    JobBanner,
    JobCustomer,
    JobDescription,
    JobAddLineItem,
    JobCreateNewFAB,
    EnquiryDetailEnquiryActionButton
  }
}
