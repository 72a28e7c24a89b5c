/*
 * Checks a customer's due-date settings and returns a list of validation errors, which is empty
 * when the settings are consistent.
 */
using System;
using System.Collections.Generic;

namespace JalneTia;

public class CustomerEntityValidator
{
    public static IEnumerable<ValidationResult> Validate(CustomerEntity customer, ValidationContext validationContext)
    {
        var validationResults = new List<ValidationResult>();

        // Both month-based schedule types need a day of month. For example, DateOfFollowingMonth
        // with DueDateDayOfMonth null gives one error tied to that property.
        if ((customer.DueDateScheduleTypeId == DueDateScheduleTypeId.DateOfCurrentMonth || customer.DueDateScheduleTypeId == DueDateScheduleTypeId.DateOfFollowingMonth) && customer.DueDateDayOfMonth == null) 
        {
            var message = String.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.DayOfMonth);
            validationResults.Add(new ValidationResult(message, new[] { nameof(CustomerEntity.DueDateDayOfMonth) }));
        }

        return validationResults;
    }
}
