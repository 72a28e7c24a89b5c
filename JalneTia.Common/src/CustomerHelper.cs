/*
 * Fills a new customer with the system's default price group, document format and tax calculation
 * method, marks it not archived, and stamps the creating staff member's name and time.
 */
namespace JalneTia
{
    public static class CustomerHelper
    {
        public static void InitNewCustomer(CustomerEntity customer)
        {
            customer.IsArchived = false;
            customer.PriceGroupId = AppContext.Current.SystemOptions.DefaultPriceGroupId;
            customer.DocumentFormatId = AppContext.Current.SystemOptions.DefaultDocumentFormatId;
            customer.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId;
            customer.CreatedBy = AppContext.Current.StaffMember.FullName;
            customer.CreatedOn = AppContext.Current.GetNow();
        }
    }
}
