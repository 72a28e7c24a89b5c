/*
 * Checks a timesheet entry and returns every failing rule at once, each tagged with the member
 * name that a form can attach the message to. A date is always required. The other rules depend on
 * the global duration option: duration mode needs a non-zero Duration, while time mode needs both
 * a start and an end time, with the end after the start. An empty list means the entry passed.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class TimesheetEntryEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(TimesheetEntryEntity timesheetEntry, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (!timesheetEntry.NullableDate.HasValue)
            {
                var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Date);
                results.Add(new ValidationResult(message, new string[] { "Date" }));
            }

            if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
            {
                // Only a Duration of exactly zero is rejected here.
                if (timesheetEntry.Duration == 0)
                {
                    var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Duration);
                    // The result is keyed to DurationTimeSpan rather than Duration, so it must
                    // match the member name the form binds to.
                    results.Add(new ValidationResult(message, new string[] { "DurationTimeSpan" }));
                }
            }
            else
            {
                if (!timesheetEntry.NullableStartTime.HasValue)
                {
                    var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.StartTime);
                    results.Add(new ValidationResult(message, new string[] { "NullableStartTime" }));
                }

                if (!timesheetEntry.NullableEndTime.HasValue)
                {
                    var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.EndTime);
                    results.Add(new ValidationResult(message, new string[] { "NullableEndTime" }));
                }

                // The order check runs only when both times are present, so a missing time gives
                // just its required message; equal times fail, e.g. 09:00 to 09:00 is reported
                // against NullableEndTime.
                if (timesheetEntry.NullableStartTime.HasValue)
                {
                    if (timesheetEntry.NullableEndTime.HasValue && timesheetEntry.EndTime <= timesheetEntry.StartTime)
                    {
                        results.Add(new ValidationResult(AppStrings.StartTimeGreaterThanEndTimeMessage, new string[] { "NullableEndTime" }));
                    }
                }
            }

            return results;
        }
    }
}
