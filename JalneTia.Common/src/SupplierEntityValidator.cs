using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class SupplierEntityValidator
    {
        /// <summary>
        /// Suppliers are picked by name, so the name must be unique among the loaded suppliers,
        /// the supplier itself excluded by Id. An empty list means valid.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(SupplierEntity supplier, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (MellatraDomainContext.Default.Suppliers.Any(s => s.Id != supplier.Id && s.SupplierName == supplier.SupplierName))
            {
                var message = string.Format(AppStrings.ValueForPropertyExistsMessage, AppStrings.SupplierName, supplier.SupplierName);
                results.Add(new ValidationResult(message, new[] { nameof(SupplierEntity.SupplierName) }));
            }

            return results;
        }
    }
}
