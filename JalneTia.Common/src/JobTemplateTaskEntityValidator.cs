/*
 * Runs the same duplicate-name check for template tasks: an error on DisplayName is returned when
 * another task of the same JobTemplate has an equal DisplayName by case-sensitive ordinal
 * comparison, skipping the task itself by reference; an empty list means valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JalneTia
{
    public class JobTemplateTaskEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(JobTemplateTaskEntity jobTemplateTask, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (jobTemplateTask.JobTemplate.JobTemplateTasks.Any(elg => elg != jobTemplateTask && elg.DisplayName == jobTemplateTask.DisplayName))
            {
                results.Add(new ValidationResult(String.Format(AppStrings.ValueExistsMessage, jobTemplateTask.DisplayName), new[] { nameof(JobTemplateTaskEntity.DisplayName) }));
            }

            return results;
        }
    }
}
