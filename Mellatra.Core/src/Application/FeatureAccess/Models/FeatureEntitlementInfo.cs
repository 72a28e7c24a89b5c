/*
 * A settable set of 26 boolean feature flags, one per product feature, exposed through
 * IFeatureEntitlementProvider so consumers can read entitlements without depending on this class.
 * Nothing here sets them, so every flag starts false until assigned. Adding a feature means adding
 * a property here that matches the interface.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace Mellatra.Core.Application.FeatureAccess.Models;

public class FeatureEntitlementInfo : IFeatureEntitlementProvider
{
    public bool AddAttachments { get; set; }
	public bool AppointmentReminders { get; set; }
	public bool BillsOCR { get; set; }
	public bool BulkInvoicing { get; set; }
	public bool ConnectionScheduling { get; set; }
	public bool CostAndBills { get; set; }
	public bool CustomBranding { get; set; }
	public bool CustomJobValues { get; set; }
	public bool Enquiries { get; set; }
	public bool FormsAndCertificates { get; set; }
	public bool JobServiceReports { get; set; }
	public bool JobTasks { get; set; }
	public bool Kits { get; set; }
	public bool OnlineQuoteAcceptance { get; set; }
	public bool PastCustomerCommunications { get; set; }
	public bool ProgressInvoicing { get; set; }
	public bool PurchaseOrders { get; set; }
	public bool QuoteOptions { get; set; }
	public bool QuoteAndPaymentReminders { get; set; }
	public bool RecurringInvoicesAndJobs { get; set; }
	public bool Reporting { get; set; }
	public bool RichTextAssistant { get; set; }
	public bool StaffActivityHistory { get; set; }
	public bool TaskList { get; set; }
	public bool Templates { get; set; }
	public bool Timesheets { get; set; }
}
