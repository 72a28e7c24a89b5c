using System.Collections.Generic;

namespace JalneTia
{
    public class PurchaseOrderEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(PurchaseOrderEntity purchaseOrder, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // Goods cannot be delivered before they are ordered; a delivery on the order date
            // passes.
            if (purchaseOrder.DeliveryDate.Date < purchaseOrder.PurchaseOrderDate.Date)
            {
                results.Add(new ValidationResult(AppStrings.InvalidValueValidationError, new[] { nameof(PurchaseOrderEntity.DeliveryDate) }));
            }

            return results;
        }
    }
}
