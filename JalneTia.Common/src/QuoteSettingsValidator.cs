/*
 * Validates QuoteSettingsViewModel by combining the SystemOptions entity's own validation results
 * with one extra rule.
 */
using System.Collections.Generic;
using JalneTia.Common.ResourcesExtension;

namespace JalneTia
{
    public class QuoteSettingsValidator
    {
        public static IEnumerable<ValidationResult> Validate(QuoteSettingsViewModel quoteSettings, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            var result = Validator.ValidateWithReasons(quoteSettings.SystemOptions);
            // A null result is skipped, adding no errors.
            if (result != null)
            {
                results.AddRange(result);
            }

            // A reminder message is required only while estimate reminders are on. The error is
            // tied to the QuoteReminderMessage member name.
            if (quoteSettings.SystemOptions.EstimateRemindersEnabled &&
                string.IsNullOrWhiteSpace(quoteSettings.SystemOptions.QuoteReminderMessage))
            {
                results.Add(new ValidationResult(string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.ReminderMessage), new[] { nameof(QuoteSettingsViewModel.SystemOptions.QuoteReminderMessage) }));
            }

            return results;
        }
    }
}
