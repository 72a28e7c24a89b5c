/*
 * Carries a customer's price group, due-date schedule, tax method, document format and CIS and DRC
 * options as plain settable properties with no checks of their own. A separate static validator
 * checks the due-date fields. It works on a FinancialInformationViewModel rather than on this
 * class, and it returns every failure as a ValidationResult tied to the property at fault.
 */
using System.Collections;
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Holds the customer's payment-terms and tax choices.
    /// </summary>
    public sealed class FinancialInformation
    {
        #region Properties
        public PriceGroupEntity PriceGroup { get; set; }
        public DueDateScheduleType DueDateScheduleType { get; set; }
        public RecurringDayOfMonth RecurringDayOfMonth { get; set; }
        /// <summary>
        /// Nullable, so null means no day count has been given.
        /// </summary>
        public int? DueDateOrdinal { get; set; }
        public TaxCalculationMethod TaxCalculationMethod { get; set; }
        public DocumentFormatEntity DocumentFormat { get; set; }
        public YesNoOptions ContractorCisEnabled { get; set; }
        public YesNoOptions DrcEnabled { get; set; }
        public decimal? SubContractorCisRate { get; set; }
        #endregion
    }

    public class FinancialInformationValidator
    {
        public static IEnumerable<ValidationResult> Validate(FinancialInformationViewModel financialInformation, ValidationContext validationContext)
        {
            // An empty list means the input passed.
            var results = new List<ValidationResult>();
            // Day-of-month schedules require a day, and after-invoice-date schedules require a
            // number of days. When no schedule is set, nothing is checked.
            if (financialInformation.DueDateScheduleType?.Id == DueDateScheduleTypeId.DateOfFollowingMonth || financialInformation.DueDateScheduleType?.Id == DueDateScheduleTypeId.DateOfCurrentMonth)
            {
                if (financialInformation.RecurringDayOfMonth == null)
                {
                    var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.DayOfMonth);
                    // The member name ties the message to the RecurringDayOfMonth field, so it can
                    // be shown beside that field.
                    results.Add(new ValidationResult(message, new string[] { "RecurringDayOfMonth" }));

                }
            }
            else if (financialInformation.DueDateScheduleType?.Id == DueDateScheduleTypeId.DaysAfterInvoiceDate)
            {
                // Only null fails this check. A value of 0 or a negative number passes here.
                if (financialInformation.DueDateOrdinal == null)
                {
                    var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.DaysAfterInvoiceDate);
                    results.Add(new ValidationResult(message, new string[] { "DueDateOrdinal" }));
                }
            }
            return results;
        }
    }
}
