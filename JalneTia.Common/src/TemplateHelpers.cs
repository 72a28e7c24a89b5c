using System;

namespace JalneTia
{
    public static class TemplateHelpers
    {
        /// <summary>
        /// The kind of item a template type builds, as shown in titles such as "New Job Template".
        /// </summary>
        public static string TemplateType(Type templateType)
        {
            if (templateType == typeof(JobTemplateEntity))
                return AppStrings.Job;
            if (templateType == typeof(EstimateTemplateEntity))
                return AppStrings.Estimate;
            if (templateType == typeof(InvoiceTemplateEntity))
                return AppStrings.Invoice;

            return string.Empty;
        }
    }
}
