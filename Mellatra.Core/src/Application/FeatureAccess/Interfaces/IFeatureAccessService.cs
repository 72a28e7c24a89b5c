/*
 * Answers yes-or-no questions, one per product feature, that the app can ask before offering that
 * feature. No method takes arguments, so each answer comes from state held by the implementation.
 */
using Mellatra.Core.Application.Sessions.Interfaces;

namespace Mellatra.Core.Application.FeatureAccess.Interfaces;

public interface IFeatureAccessService
{
    /// <summary>
    /// Enquiries, timesheets, reporting, costs and bills, purchase orders and the to-do list each
    /// have both a CanAccess and an IsAvailable method, which implementations may answer
    /// differently.
    /// </summary>
    bool CanAccessEnquiries();
    bool IsEnquiriesAvailable();
    bool IsSmsAppointmentRemindersAvailable();
    /// <summary>
    /// SMS reminders and Stripe payments also have an Enabled check beside Available.
    /// </summary>
    bool IsSmsAppointmentRemindersEnabled();
    bool IsQuoteAndInvoiceRemindersAvailable();
    bool IsQuoteAndInvoiceSmsRemindersAvailable();
    bool IsQuoteEmailRemindersAvailable();
    bool IsQuoteSmsRemindersAvailable();
    bool IsInvoicePaymentEmailRemindersAvailable();
    bool IsInvoicePaymentSmsRemindersAvailable();
    bool IsTimesheetsAvailable();
    bool CanAccessTimesheets();
    bool IsFormsAndCertificatesAvailable();
    bool IsJobServiceReportsAvailable();
    bool IsReportingAvailable();
    bool CanAccessReporting();
    bool IsFileAttachmentsAvailable();
    bool IsCustomJobValuesAvailable();
    bool IsCustomBrandingAvailable();
    bool IsConnectionsAvailable();
    bool IsConnectionSchedulingAvailable();
    bool IsTemplatesAvailable();
    bool IsCostsAndBillsAvailable();
    bool IsJobCostsAvailable();
    bool CanAccessCostsAndBills();
    bool IsPurchaseOrdersAvailable();
    bool CanAccessPurchaseOrders();
    bool IsOnlineQuoteAcceptanceAvailable();
    bool IsProgressInvoicingAvailable();
    bool IsStaffActivityHistoryAvailable();
    bool IsJobTasksAvailable();
    bool IsKitsAvailable();
    bool IsRecurringJobsAvailable();
    bool IsBillsOcrAvailable();
    bool IsStripePaymentsAvailable();
    bool IsStripePaymentsEnabled();
    bool CanAccessToDoList();
    bool IsToDoListAvailable();
    bool IsRichTextAssistantAvailable();
	bool IsReferralsAvailable();
}
