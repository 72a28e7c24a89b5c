/*
 * Remembers and resolves the default email template for each document or report type. Each key
 * constant serves both as the user-settings key holding the saved template id and as the
 * Description used to find a fallback among the active templates.
 */
using System;
using System.Linq;

namespace JalneTia
{
    public static class EmailTemplateHelper
    {
        public const string JobKey = "Job";
        public const string InvoiceKey = "Invoice";
        public const string EstimateKey = "Quote";
        public const string PurchaseOrderKey = "Purchase Order";

        public const string JobsheetReportKey = "JobsheetReport";
        public const string JobFinancialReportKey = "JobFinancialReport";
        public const string TimesheetReportKey = "TimesheetReport";
        public const string ProductivityReportKey = "ProductivityReport";
        public const string JobServiceReportKey = "Job Service Report";
        public const string FormKey = "Forms & Certs";

        /// <summary>
        /// Tries the saved id among the active templates, then an active template whose Description
        /// equals the key; returns null if neither matches, such as when the saved template is no
        /// longer active and none is named after the key.
        /// </summary>
        public static EmailTemplateEntity GetDefaultEmailTemplate(string key)
        {
            EmailTemplateEntity defaultEmailTemplate = null;

            var defaultTemplateId = GetDefaultTemplateId(key);
            if (defaultTemplateId != null)
            {
                defaultEmailTemplate = MellatraDomainContext.Default.ActiveEmailTemplates.FirstOrDefault(et => et.Id == defaultTemplateId);
            }

            defaultEmailTemplate ??= MellatraDomainContext.Default.ActiveEmailTemplates.FirstOrDefault(et => et.Description == key);

            return defaultEmailTemplate;
        }

        /// <summary>
        /// Only the template's Id is stored, and a null template throws.
        /// </summary>
        public static void SetDefaultTemplate(string key, EmailTemplateEntity emailTemplate)
        {
            SetDefaultTemplateId(key, emailTemplate.Id);
        }

        private static Guid? GetDefaultTemplateId(string key)
        {
            Guid? ret = null;
            var helper = UserSettingsHelper.LoadSettings<EmailTemplateHelperSettings>();
            // A missing or non-Guid stored value yields null, which sends GetDefaultEmailTemplate
            // to the Description fallback.
            if (Guid.TryParse(helper[key], out var idValue))
            {
                ret = idValue;
            }
            return ret;
        }

        private static void SetDefaultTemplateId(string key, Guid value)
        {
            // Load, modify, save: other keys in the same settings are kept, and the new id
            // replaces any earlier one.
            var helper = UserSettingsHelper.LoadSettings<EmailTemplateHelperSettings>();
            helper[key] = value.ToString();
            UserSettingsHelper.SaveSettings(helper);
        }
    }

    /// <summary>
    /// Empty subclass that gives these settings their own type for LoadSettings and SaveSettings.
    /// </summary>
    public class EmailTemplateHelperSettings : SerializableNameValueCollection
    {
    }
}
