/*
 * Works out whether each product feature is available, turned on or usable for the current
 * session. It does this by combining company entitlements from AppContext.Current.SessionInfo, a
 * language check, feature flags and toggles, company status, country and SystemOptions switches.
 * "Is...Available" methods test what the company's package, language and flags allow. "...Enabled"
 * and several "Is...RemindersAvailable" methods add the company's own settings on top. "Can..."
 * methods then add the user's role permission. Nothing is cached: every call reads the ambient
 * context and services again, so results follow the session as it stands and calls may come in any
 * order.
 */
using Mellatra.Core;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Domain.Countries;
using JalneTia.Common.Application.Language;
using JalneTia.Common.Application.Language.Interfaces;
using JalneTia.Common.Application.Utilities;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia.Common.Application.FeatureAccess
{
    /// <summary>
    /// Many methods are built from smaller ones here, such as IsSmsAvailable and
    /// IsQuoteAndInvoiceRemindersAvailable. Changing a shared building block changes every feature
    /// that uses it.
    /// </summary>
    public class FeatureAccessService : IFeatureAccessService
    {
        /// <summary>
        /// Used for the SMS add-on, task list, rich text assistant and referral offer flags.
        /// </summary>
        private readonly IFeatureFlagService _featureFlagService;
        /// <summary>
        /// Only IsToDoListAvailable uses this injected helper; the other language checks call the
        /// static LanguageHelper.
        /// </summary>
        private readonly ILanguageHelper _languageHelper;
        private readonly IRolePermissionService _rolePermissionService;
        /// <summary>
        /// Only read by IsReferralsAvailable, to count the session's companies.
        /// </summary>
        private readonly ISessionInfoProvider _sessionInfoProvider;

        /// <summary>
        /// Stores the dependencies as given, with no null checks.
        /// </summary>
        public FeatureAccessService(IFeatureFlagService featureFlagService, ILanguageHelper languageHelper, IRolePermissionService rolePermissionService, ISessionInfoProvider sessionInfoProvider)
        {
            _featureFlagService = featureFlagService;
            _languageHelper = languageHelper;
            _rolePermissionService = rolePermissionService;
            _sessionInfoProvider = sessionInfoProvider;
        }

        public bool CanAccessEnquiries()
        {
            // The package and language gate runs first. Because && short-circuits, the role
            // service is not asked when the feature is unavailable.
            var companyPackageCanAccessEnquiries = IsEnquiriesAvailable();

            return companyPackageCanAccessEnquiries && _rolePermissionService.CanAccessEnquiries();
        }

        public bool IsEnquiriesAvailable()
        {
            var languageCanAccessEnquiries = LanguageHelper.FeatureAvailableForLanguages();
            // A missing SessionInfo or FeatureEntitlements gives false rather than throwing. Every
            // entitlement read in this class follows the same rule.
            var companyCanAccessEnquiries = AppContext.Current.SessionInfo?.FeatureEntitlements?.Enquiries ?? false;

            return languageCanAccessEnquiries && companyCanAccessEnquiries;
        }

        /// <summary>
        /// Shared SMS gate used by appointment and quote/invoice SMS reminders. It needs the SMS
        /// add-on flag, a demo or paid company and a per-message price. For example, a paid company
        /// with the flag on but SMSPrice null gets false.
        /// </summary>
        private bool IsSmsAvailable()
        {
            var isSMSAddOnEnabled = _featureFlagService.IsSMSAddOnEnabled();
            var companyIsPaidOrDemo = AppContext.Current.CompanyInfo.IsDemo() || AppContext.Current.CompanyInfo.IsPaid();
            var priceForSingleSMSDefined = AppContext.Current.CompanyInfo.SMSPrice.HasValue;

            var isSmsAvailable =
                isSMSAddOnEnabled &&
                companyIsPaidOrDemo &&
                priceForSingleSMSDefined;

            return isSmsAvailable;
        }

        public bool IsSmsAppointmentRemindersAvailable()
        {
            var languageCanAccessSmsRemindersAppointments = LanguageHelper.FeatureAvailableForLanguages();

            // The entitlement for appointment reminders is separate from the quote/invoice
            // reminder entitlement.
            var companyCanAccessAppointmentReminders = AppContext.Current.SessionInfo?.FeatureEntitlements?.AppointmentReminders ?? false;

            var isSmsAvailable = IsSmsAvailable();

            return languageCanAccessSmsRemindersAppointments && companyCanAccessAppointmentReminders && isSmsAvailable;
        }
        /// <summary>
        /// Availability is not enough here. The company must also have SMS switched on globally and
        /// appointment SMS reminders switched on in SystemOptions.
        /// </summary>
        public bool IsSmsAppointmentRemindersEnabled()
        {
            var isSmsGlobalConfigurationEnabled = AppContext.Current.SystemOptions.SMSEnabled;
            var isSmsReminderAppointmentEnabled = AppContext.Current.SystemOptions?.ScheduleItemRemindersSMSEnabled ?? false;

            var isSmsAppointmentRemindersAvailable = IsSmsAppointmentRemindersAvailable();

            return isSmsAppointmentRemindersAvailable && isSmsReminderAppointmentEnabled && isSmsGlobalConfigurationEnabled;
        }


        /// <summary>
        /// Base check shared by all four quote and invoice reminder methods below. Its entitlement
        /// covers both quote and payment reminders.
        /// </summary>
        public bool IsQuoteAndInvoiceRemindersAvailable()
        {
            var languageCanAccessQuoteAndInvoiceReminders = LanguageHelper.FeatureAvailableForLanguages();
            var companyCanAccessQuoteAndInvoicePaymentReminders = AppContext.Current.SessionInfo?.FeatureEntitlements?.QuoteAndPaymentReminders ?? false;

            return languageCanAccessQuoteAndInvoiceReminders && companyCanAccessQuoteAndInvoicePaymentReminders;
        }
        /// <summary>
        /// Adds the shared SMS gate, so SMS reminders need everything email reminders need plus an
        /// SMS-capable company.
        /// </summary>
        public bool IsQuoteAndInvoiceSmsRemindersAvailable()
        {
            var isSmsAvailable = IsSmsAvailable();

            return IsQuoteAndInvoiceRemindersAvailable() &&  isSmsAvailable;
        }

        public bool IsQuoteEmailRemindersAvailable()
        {

            // EstimateRemindersEnabled is the company setting for quote email reminders; a missing
            // SystemOptions counts as off.
            var isQuoteEmailRemindersEnabled = AppContext.Current.SystemOptions?.EstimateRemindersEnabled ?? false;

            return IsQuoteAndInvoiceRemindersAvailable() && isQuoteEmailRemindersEnabled;
        }
        public bool IsQuoteSmsRemindersAvailable()
        {
            var isSmsGlobalConfigurationEnabled = AppContext.Current.SystemOptions.SMSEnabled;
            // Both the global SMS switch and the quote-specific SMS switch must be on.
            var isSmsReminderQuoteEnabled = AppContext.Current.SystemOptions?.EstimateRemindersSMSEnabled ?? false;

            return IsQuoteAndInvoiceSmsRemindersAvailable() && isSmsReminderQuoteEnabled && isSmsGlobalConfigurationEnabled;
        }

        public bool IsInvoicePaymentEmailRemindersAvailable()
        {
            var isInvoicePaymentRemindersEmailEnabled = AppContext.Current.SystemOptions?.PaymentRemindersEnabled ?? false;

            return IsQuoteAndInvoiceRemindersAvailable() && isInvoicePaymentRemindersEmailEnabled;
        }
        public bool IsInvoicePaymentSmsRemindersAvailable()
        {
            var isSmsGlobalConfigurationEnabled = AppContext.Current.SystemOptions.SMSEnabled;
            // Same shape as the quote SMS check, but uses the invoice payment SMS switch.
            var isSmsReminderInvoicePaymentEnabled = AppContext.Current.SystemOptions?.PaymentRemindersSMSEnabled ?? false;

            return IsQuoteAndInvoiceSmsRemindersAvailable() && isSmsReminderInvoicePaymentEnabled && isSmsGlobalConfigurationEnabled;
        }

        public bool IsTimesheetsAvailable()
        {
            // Timesheets depend on the entitlement alone, with no language check.
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.Timesheets ?? false;
        }

        public bool CanAccessTimesheets()
        {
            var hasPackageToAccessTimesheets = IsTimesheetsAvailable();

            return hasPackageToAccessTimesheets && _rolePermissionService.CanAccessTimesheets();
        }

        public bool IsFormsAndCertificatesAvailable()
        {
            var isFormsAndCertificatesAvailableForCompany = AppContext.Current.SessionInfo?.FeatureEntitlements?.FormsAndCertificates ?? false;

            // The country comes from startup data rather than session entitlements.
            var countryId = AppContext.Current.StartUpDataHelper.StartupData.Country.Id;

            // Only Australia, New Zealand and the United States qualify. An entitled company in
            // any other country gets false.
            var isFormsAndCertificatesAvailableForCountry =
                countryId == CommonCountries.Australia ||
                countryId == CommonCountries.NewZealand ||
                countryId == CommonCountries.UnitedStates;

            return isFormsAndCertificatesAvailableForCompany && isFormsAndCertificatesAvailableForCountry;
        }

        public bool IsJobServiceReportsAvailable()
        {
            var languageCanAccessJobServiceReports = LanguageHelper.FeatureAvailableForLanguages();

            var companyCanAccessJobServiceReports = AppContext.Current.SessionInfo?.FeatureEntitlements?.JobServiceReports ?? false;

            return languageCanAccessJobServiceReports && companyCanAccessJobServiceReports;
        }

        public bool IsReportingAvailable()
        {
            var languageCanAccessReporting = LanguageHelper.FeatureAvailableForLanguages();
            var companyCanAccessReporting = AppContext.Current.SessionInfo?.FeatureEntitlements?.Reporting ?? false;


            return languageCanAccessReporting && companyCanAccessReporting;
        }

        public bool CanAccessReporting()
        {
            var hasPackageToAccessReporting = IsReportingAvailable();
            return hasPackageToAccessReporting && _rolePermissionService.CanAccessReports();
        }

        public bool IsFileAttachmentsAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.AddAttachments ?? false;
        }

        public bool IsCustomJobValuesAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.CustomJobValues ?? false;
        }

        public bool IsCustomBrandingAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.CustomBranding ?? false;
        }

        /// <summary>
        /// Depends only on language, with no entitlement. It is the base for
        /// IsConnectionSchedulingAvailable.
        /// </summary>
        public bool IsConnectionsAvailable()
        {
            var languageCanAccessConnections = LanguageHelper.FeatureAvailableForLanguages();

            return languageCanAccessConnections;
        }

        public bool IsConnectionSchedulingAvailable()
        {
            var companyCanAccessConnectionScheduling = AppContext.Current.SessionInfo?.FeatureEntitlements?.ConnectionScheduling ?? false;

            // A freemium company is excluded even when the ConnectionScheduling entitlement is
            // set.
            return IsConnectionsAvailable() && companyCanAccessConnectionScheduling && !AppContext.Current.CompanyInfo.IsFreemium();
        }

        public bool IsTemplatesAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.Templates ?? false;
        }

        public bool IsCostsAndBillsAvailable()
        {
            var languageCanAccessCostsAndBills = LanguageHelper.FeatureAvailableForLanguages();
            var companyCanAccessCostAndBills = AppContext.Current.SessionInfo?.FeatureEntitlements?.CostAndBills ?? false;

            return (companyCanAccessCostAndBills && languageCanAccessCostsAndBills);
        }

        /// <summary>
        /// Reads the same CostAndBills entitlement as IsCostsAndBillsAvailable but skips the
        /// language check. It can therefore be true where that method returns false.
        /// </summary>
        public bool IsJobCostsAvailable()
        {
            var companyCanAccessJobCostLink = AppContext.Current.SessionInfo?.FeatureEntitlements?.CostAndBills ?? false;

            return companyCanAccessJobCostLink;
        }

        public bool CanAccessCostsAndBills()
        {
            var hasPackageToAccessCostsAndBills = IsCostsAndBillsAvailable();

            // Costs and bills and purchase orders both require the CanAccessPurchases role
            // permission.
            return hasPackageToAccessCostsAndBills && _rolePermissionService.CanAccessPurchases();
        }

        public bool IsPurchaseOrdersAvailable()
        {
            var companyPackageCanAccessPurchaseOrders = AppContext.Current.SessionInfo?.FeatureEntitlements?.PurchaseOrders ?? false;
            var languageCanAccessPurchaseOrders = LanguageHelper.FeatureAvailableForLanguages();

            return (companyPackageCanAccessPurchaseOrders && languageCanAccessPurchaseOrders);
        }

        public bool CanAccessPurchaseOrders()
        {
            var hasPackageToAccessPurchaseOrders = IsPurchaseOrdersAvailable();

            return hasPackageToAccessPurchaseOrders && _rolePermissionService.CanAccessPurchases();
        }

        public bool IsOnlineQuoteAcceptanceAvailable()
        {

            var languageCanAccessOnlineQuoteAcceptance = LanguageHelper.FeatureAvailableForLanguages();

            var companyCanAccessOnlineQuoteAcceptance = AppContext.Current.SessionInfo?.FeatureEntitlements?.OnlineQuoteAcceptance ?? false;

            return (companyCanAccessOnlineQuoteAcceptance && languageCanAccessOnlineQuoteAcceptance);
        }



        public bool IsProgressInvoicingAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.ProgressInvoicing ?? false;
        }

        public bool IsStaffActivityHistoryAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.StaffActivityHistory ?? false;
        }

        public bool IsJobTasksAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.JobTasks ?? false;
        }

        public bool IsKitsAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.Kits ?? false;
        }

        public bool IsRecurringJobsAvailable()
        {
            return AppContext.Current.SessionInfo?.FeatureEntitlements?.RecurringInvoicesAndJobs ?? false;
        }

        /// <summary>
        /// Unlike most checks here, this one uses OR. Either the global BillsOcr toggle or the
        /// company's entitlement alone is enough, so a toggle that is on grants it to every
        /// company.
        /// </summary>
        public bool IsBillsOcrAvailable()
        {
            var availableThroughToggle = FeatureToggleHelper.IsFeatureEnabled(Feature.BillsOcr);

            var companyCanAccessBillsOCR = AppContext.Current.SessionInfo?.FeatureEntitlements?.BillsOCR ?? false;

            return availableThroughToggle || companyCanAccessBillsOCR;
        }

        /// <summary>
        /// No entitlement is consulted. Availability depends on the PayNowEmail toggle and language
        /// only.
        /// </summary>
        public bool IsStripePaymentsAvailable()
        {
            var featureToggleEnabled = FeatureToggleHelper.IsFeatureEnabled(Feature.PayNowEmail);
            var languageCanAccessPayNow = LanguageHelper.FeatureAvailableForLanguages();

            return featureToggleEnabled && languageCanAccessPayNow;
        }

        public bool IsStripePaymentsEnabled()
        {
            // StripePaymentsEnabled is the company's own switch; it counts only when the toggle
            // and language already allow the feature.
            var stripeFlag = AppContext.Current.SystemOptions.StripePaymentsEnabled;

            return IsStripePaymentsAvailable() && stripeFlag;
        }

        public bool CanAccessToDoList()
        {
            // The role check runs first here, the reverse of the other Can methods. The result is
            // the same because both parts must be true.
            return _rolePermissionService.CanAccessJobs() && IsToDoListAvailable();
        }

        public bool IsToDoListAvailable()
        {
            var availableThroughToggle = _featureFlagService.IsTaskListEnabled();
            var availableThroughLanguages = _languageHelper.FeatureAvailableForLanguages();
            var availableThroughPackage = AppContext.Current.SessionInfo?.FeatureEntitlements?.TaskList ?? false;

            // The toggle or the package can unlock the list, but language must always allow it.
            // Toggle off, package on, language on gives true; toggle on, language off gives false.
            return (availableThroughToggle || availableThroughPackage) && availableThroughLanguages;
        }

        public bool IsRichTextAssistantAvailable()
        {
            var availableThroughToggle = _featureFlagService.IsRichTextAssistantEnabled();
            var availableThroughPackage = AppContext.Current.SessionInfo?.FeatureEntitlements?.RichTextAssistant ?? false;

            // Either the flag or the package entitlement is enough, with no language or role
            // check.
            return availableThroughToggle || availableThroughPackage;
        }

        public bool IsReferralsAvailable()
        {
            // Combines a flag, a user permission and a company-structure test rather than a
            // package entitlement.
            var isEnabledWithToggle = _featureFlagService.IsReferralOffersEnabled();
            var systemUserSettingsAllowed = _rolePermissionService.CanAccessSettings();
            // More than one company in the session counts as having sub-companies. Zero or one
            // company passes.
            var subCompaniesExist = _sessionInfoProvider.Companies.Length > 1;

            return isEnabledWithToggle && systemUserSettingsAllowed && !subCompaniesExist;
        }
    }
}
