/*
 * Reports an error on DisplayName when another task on the same job has an identical DisplayName;
 * the task itself is skipped by reference, the comparison is ordinal and case-sensitive, and
 * jobTask.Job must be non-null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JalneTia
{
    public class JobTaskEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(JobTaskEntity jobTask, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (jobTask.Job.JobTasks.Any(elg => elg != jobTask && elg.DisplayName == jobTask.DisplayName))
            {
                var message = String.Format(AppStrings.ValueExistsMessage, jobTask.DisplayName);
                results.Add(new ValidationResult(message, new[] { nameof(JobTaskEntity.DisplayName)}));
            }

            return results;
        }
    }
}
