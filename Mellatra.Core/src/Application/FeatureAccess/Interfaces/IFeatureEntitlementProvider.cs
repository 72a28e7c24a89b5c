/*
 * Declares one settable boolean flag per feature entitlement, so an implementation can be both
 * read and overwritten through this interface.
 */
using Microsoft.Maui.Storage;
using Mellatra.Core.Application.Sessions.Interfaces;

namespace Mellatra.Core.Application.FeatureAccess.Interfaces;

/// <summary>
/// Flag names here do not always match IFeatureAccessService, such as CostAndBills against
/// IsCostsAndBillsAvailable or TaskList against IsToDoListAvailable. Search both spellings when
/// renaming.
/// </summary>
public interface IFeatureEntitlementProvider
{
    /// <summary>
    /// Matched by IsFileAttachmentsAvailable in IFeatureAccessService.
    /// </summary>
    bool AddAttachments { get; set; }
    bool AppointmentReminders { get; set; }
    /// <summary>
    /// Spelled OCR here but Ocr in IsBillsOcrAvailable.
    /// </summary>
    bool BillsOCR { get; set; }
    /// <summary>
    /// No IFeatureAccessService member carries this name.
    /// </summary>
    bool BulkInvoicing { get; set; }
    bool ConnectionScheduling { get; set; }
    bool CostAndBills { get; set; }
    bool CustomBranding { get; set; }
    bool CustomJobValues { get; set; }
    bool Enquiries { get; set; }
    bool FormsAndCertificates { get; set; }
    bool JobServiceReports { get; set; }
    bool JobTasks { get; set; }
    bool Kits { get; set; }
    bool OnlineQuoteAcceptance { get; set; }
    bool PastCustomerCommunications { get; set; }
    bool ProgressInvoicing { get; set; }
    bool PurchaseOrders { get; set; }
    bool QuoteOptions { get; set; }
    /// <summary>
    /// Matched by IsQuoteAndInvoiceRemindersAvailable, where Payment becomes Invoice.
    /// </summary>
    bool QuoteAndPaymentReminders { get; set; }
    /// <summary>
    /// IFeatureAccessService names only jobs here, as IsRecurringJobsAvailable.
    /// </summary>
    bool RecurringInvoicesAndJobs { get; set; }
    bool Reporting { get; set; }
    bool RichTextAssistant { get; set; }
    bool StaffActivityHistory { get; set; }
    bool TaskList { get; set; }
    bool Templates { get; set; }
    bool Timesheets { get; set; }
}
