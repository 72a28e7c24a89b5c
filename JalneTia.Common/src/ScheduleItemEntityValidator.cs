using System.Collections.Generic;

namespace JalneTia
{
    public class ScheduleItemEntityValidator
    {
        /// <summary>
        /// The metadata already requires both times; here an appointment that ends before it
        /// starts is refused. An empty list means valid.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(ScheduleItemEntity scheduleItem, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (scheduleItem.NullableStartTime.HasValue && scheduleItem.NullableEndTime.HasValue && scheduleItem.StartTime > scheduleItem.EndTime)
            {
                results.Add(new ValidationResult(AppStrings.StartTimeGreaterThanEndTimeMessage, new[] { nameof(ScheduleItemEntity.NullableEndTime) }));
            }

            return results;
        }
    }
}
