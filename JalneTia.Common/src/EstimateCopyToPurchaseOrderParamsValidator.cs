/*
 * Reports an error when no row in the purchase order parameters is selected, attaching it to the
 * Supplier member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class EstimateCopyToPurchaseOrderParamsValidator
    {
        public static IEnumerable<ValidationResult> Validate(EstimateCopyToPurchaseOrderParams estimateCopyToPurchaseOrderParams, ValidationContext validationContext)
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();

            // An empty Lines list also gives a count of zero, so an estimate with no lines fails
            // as well.
            if (estimateCopyToPurchaseOrderParams.Lines.Where(els => els.IsSelected).Count() == 0)
            {
                validationResults.Add(new ValidationResult(AppStrings.EstimateCopyToPurchaseOrderLinesSelectedError, new[] { nameof(EstimateCopyToPurchaseOrderParams.Supplier) }));
            }

            return validationResults;
        }
    }
}
