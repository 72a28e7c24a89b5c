/*
 * Holds one company's system options as a flat set of settable properties. They cover company
 * details, document titles and numbering, print flags, tax and accounting defaults, online
 * customer actions, reminders, payments, SMS and locale settings. The class has no logic or
 * validation, so values are kept exactly as assigned. Many settings are ids or modes held as plain
 * ints. Several optional ones are nullable, so an unset value can be told apart from zero or
 * false.
 */
namespace Mellatra.Core.Application.SystemOptions.Models;

public class SystemOptionsData
{
    public Guid CompanyId { get; set; }
    public bool CalculateTaxOnLineItems { get; set; }
    public bool UseTaxExemptCustomers { get; set; }
    public bool UseTaxExemptSuppliers { get; set; }
    public int EstimateDefaultExpiryDays { get; set; }
    public string CompanyName { get; set; }
    public string CompanyNumber { get; set; }
    public string CompanyDeliveryAddress { get; set; }
    public int InvoiceDefaultDueDateDays { get; set; }
    /// <summary>
    /// InvoiceLogo is a byte array and stays null until assigned; InvoiceLogoPosition is a plain
    /// int with no meaning fixed in this class.
    /// </summary>
    public Byte[] InvoiceLogo { get; set; }
    public int InvoiceLogoPosition { get; set; }
    public string InvoiceContactDetails { get; set; }
    public string InvoiceTitle { get; set; }
    public string DraftInvoiceTitle { get; set; }
    /// <summary>
    /// Each numbered document type pairs a Prefix with a NextSequence, both strings, so a sequence
    /// keeps any leading characters as given; nothing here joins or increments them.
    /// </summary>
    public string InvoicePrefix { get; set; }
    public string InvoiceNextSequence { get; set; }
    public string InvoiceFooter { get; set; }
    public bool InvoicePrintQuantityAndUnitPrice { get; set; }
    public bool InvoicePrintDescription { get; set; }
    public bool InvoicePrintPaymentAdvice { get; set; }
    public bool UseScheduleItemsToInvoiceTime { get; set; }
    public bool UseTimesheetNotesOnInvoiceLines { get; set; }
    public string EstimateTitle { get; set; }
    public string DraftEstimateTitle { get; set; }
    public string EstimatePrefix { get; set; }
    public string EstimateNextSequence { get; set; }
    public string EstimateFooter { get; set; }
    public bool EstimatePrintQuantityAndUnitPrice { get; set; }
    public bool EstimatePrintDescription { get; set; }
    public bool EstimatePrintGroups { get; set; }
    public string PurchaseOrderPrefix { get; set; }
    public string PurchaseOrderNextSequence { get; set; }
    public string JobPrefix { get; set; }
    public string JobNextSequence { get; set; }
    public bool UseLetterPaperSize { get; set; }
    public bool UseDurationForTimesheets { get; set; }
    public int TimesheetWeekStart { get; set; }
    /// <summary>
    /// WorkingDayStart and WorkingDayEnd are doubles, and nothing here checks that start comes
    /// before end.
    /// </summary>
    public double WorkingDayStart { get; set; }
    public double WorkingDayEnd { get; set; }
    /// <summary>
    /// Time zone and currency are held as int ids, while CountryCode and SystemLanguageCode below
    /// are kept separately as strings alongside CountryId.
    /// </summary>
    public int SystemTimeZoneId { get; set; }
    public int SystemCurrencyId { get; set; }
    /// <summary>
    /// The default price group, document format, work type and tax rate ids are non-nullable Guids,
    /// so they have no null state for "not chosen".
    /// </summary>
    public Guid DefaultPriceGroupId { get; set; }
    public Guid DefaultDocumentFormatId { get; set; }
    public Guid DefaultWorkTypeId { get; set; }
    public Guid DefaultTaxRateId { get; set; }
    public Guid DefaultNoTaxTaxRateId { get; set; }
    public int DefaultTaxCalculationMethodId { get; set; }
    public int DefaultPurchaseTaxCalculationMethodId { get; set; }
    /// <summary>
    /// The default due date schedule type and ordinal are nullable, so a missing default reads as
    /// null rather than zero.
    /// </summary>
    public int? DefaultDueDateScheduleTypeId { get; set; }
    public int? DefaultDueDateOrdinal { get; set; }
    /// <summary>
    /// AccountingSoftwareId is nullable; the token and the default accounting codes that follow are
    /// plain strings.
    /// </summary>
    public int? AccountingSoftwareId { get; set; }
    public string AccountingSoftwareToken { get; set; }
    public bool UseAccountingSoftwareInvoiceNumbering { get; set; }
    public string DefaultLabourAccountingCode { get; set; }
    public string DefaultProductAccountingCode { get; set; }
    public string DefaultPaymentAccountingCode { get; set; }
    public string DefaultPurchaseAccountingCode { get; set; }
    /// <summary>
    /// One display name string for each of the two job type fields and each of the four custom job
    /// fields.
    /// </summary>
    public string JobTypeDisplayName { get; set; }
    public string JobType2DisplayName { get; set; }
    public string JobCustom1DisplayName { get; set; }
    public string JobCustom2DisplayName { get; set; }
    public string JobCustom3DisplayName { get; set; }
    public string JobCustom4DisplayName { get; set; }
    public int CountryId { get; set; }
    public bool RunSetupWizardOnLogin { get; set; }
    public string EnquiryPrefix { get; set; }
    public string EnquiryNextSequence { get; set; }
    /// <summary>
    /// Stripe settings are two id strings, an enabled flag, and StripeMode as a plain int defined
    /// further down.
    /// </summary>
    public string StripeTokenId { get; set; }
    public string StripeAccountId { get; set; }
    public bool StripePaymentsEnabled { get; set; }
    public int EmailMode { get; set; }
    public bool PaymentRemindersEnabled { get; set; }
    public bool AccountingTwoWaySyncEnabled { get; set; }
    public bool AllowCustomerToAcceptEstimateOnline { get; set; }
    public bool AllowCustomerToMarkAsPaidInvoiceOnline { get; set; }
    public bool EnableDestinationPageBanner { get; set; }
    public int StripeMode { get; set; }
    public string PaymentReminderMessage { get; set; }
    public string EnquiryAutoReplyMessage { get; set; }
    public bool EnquiryAutoReplyOn { get; set; }
    public bool EstimateRemindersEnabled { get; set; }
    public string QuoteReminderMessage { get; set; }
    public int XeroOptionsMode { get; set; }
    public string JobServiceReportPrefix { get; set; }
    public string JobServiceReportNextSequence { get; set; }
    public bool AllowCustomerToAcceptJobServiceReportOnline { get; set; }
    public bool AllowCustomerToDeclineJobServiceReportOnline { get; set; }
    public bool LogAccountingSoftwareActivities { get; set; }
    public bool AllowCustomerToDeclineEstimateOnline { get; set; }
    /// <summary>
    /// DefaultMiscMarkupPercentage is a decimal with no range check in this class.
    /// </summary>
    public decimal DefaultMiscMarkupPercentage { get; set; }
    public string DefaultCISLabourAccountingCode { get; set; }
    public string DefaultCISProductAccountingCode { get; set; }
    public string DefaultCISPurchaseLabourAccountingCode { get; set; }
    public string DefaultCISPurchaseProductAccountingCode { get; set; }
    /// <summary>
    /// CISDeductionRate and the two contractor flags are nullable, so each flag has three states:
    /// null, true or false.
    /// </summary>
    public decimal? CISDeductionRate { get; set; }
    public bool? CISMainContractor { get; set; }
    public bool? CISSubContractor { get; set; }
    public bool IsCalendarIntegrationEnabled { get; set; }
    public bool CISEnabled { get; set; }
    public string UTRNumber { get; set; }
    public string NationalInsuranceNumber { get; set; }
    public string CompanyRegistrationNumber { get; set; }
    public bool DRCEnabled { get; set; }
    public bool SMSEnabled { get; set; }
    public int DatabaseVersion { get; set; }
    public string SystemLanguageCode { get; set; }
    public string CountryCode { get; set; }
    /// <summary>
    /// SMS settings pair enabled flags for estimate, payment and schedule item reminders with
    /// separate default flags, all plain bools.
    /// </summary>
    public bool SMSRemindersDefault { get; set; }
    public int NewDocumentThemeTemplateType { get; set; }
    public bool EstimateRemindersSMSEnabled { get; set; }
    public bool PaymentRemindersSMSEnabled { get; set; }
    public bool ScheduleItemRemindersSMSEnabled { get; set; }
    public bool EstimateSMSRemindersDefault { get; set; }
    public bool PaymentSMSRemindersDefault { get; set; }
    public int SchedulerAppointmentCardMode { get; set; }
}
