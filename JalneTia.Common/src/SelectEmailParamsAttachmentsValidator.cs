/*
 * Validation hook for the attachment picker that collects at most one error: the total size of the
 * selected attachments must not exceed the configured maximum.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class SelectEmailParamsAttachmentsValidator
    {
        public static IEnumerable<ValidationResult> Validate(SelectEmailParamsAttachmentsViewModel selectEmailParamsAttachmentsViewModel, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            var isFileSizeValid = ValidateTotalAttachmentsFileSize(selectEmailParamsAttachmentsViewModel);
            if (isFileSizeValid != ValidationResult.Success)
                results.Add(isFileSizeValid);

            return results;
        }

        private static ValidationResult ValidateTotalAttachmentsFileSize(SelectEmailParamsAttachmentsViewModel selectEmailParamsAttachmentsViewModel)
        {
            // The limit is inclusive: a total exactly equal to the maximum passes, and anything
            // above it yields the message asking the user to select fewer files.
            if (selectEmailParamsAttachmentsViewModel.TotalAttachmentsSizeInMB <= AppSettings.MaximumEmailAttachmentsTotalSizeInMegaBytes)
                return ValidationResult.Success;
            return new ValidationResult(AppStrings.MaxAttachmentsSizeSelectFewerFiles);
        }
    }
}
