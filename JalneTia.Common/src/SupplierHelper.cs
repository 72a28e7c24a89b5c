/*
 * Supplier setup helpers: InitNewSupplier applies system defaults and creation details, and
 * CopyPhysicalAddressToPostalAddress copies the address fields.
 */
namespace JalneTia
{
    public static class SupplierHelper
    {
        /// <summary>
        /// Defaults come from the current system options, while CreatedBy and CreatedOn record the
        /// current staff member and time.
        /// </summary>
        public static void InitNewSupplier(SupplierEntity supplier)
        {
            supplier.IsArchived = false;
            supplier.DocumentFormatId = AppContext.Current.SystemOptions.DefaultDocumentFormatId;
            supplier.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultPurchaseTaxCalculationMethodId;
            supplier.CreatedBy = AppContext.Current.StaffMember.FullName;
            supplier.CreatedOn = AppContext.Current.GetNow();
        }

        /// <summary>
        /// Copies only the flat fields; PostalGeoAddress is left as it was.
        /// </summary>
        public static void CopyPhysicalAddressToPostalAddress(SupplierEntity supplier)
        {
            supplier.PostalAddressStreet = supplier.PhysicalAddressStreet;
            supplier.PostalAddressCity = supplier.PhysicalAddressCity;
            supplier.PostalAddressRegion = supplier.PhysicalAddressRegion;
            supplier.PostalAddressPostalCode = supplier.PhysicalAddressPostalCode;
            supplier.PostalAddressCountry = supplier.PhysicalAddressCountry;
        }
    }
}
